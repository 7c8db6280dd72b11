/*
 * Builds a word-guessing round: it loads newline-separated words from a Unity text resource, picks
 * a secret word at random, and gathers same-length decoys grouped by how many letter positions
 * they share with it. Generic assembles a 500-slot string of random symbols with the secret word
 * and the chosen decoys embedded in green rich-text color tags, and records each decoy's match
 * score. CheckWin then scores a guess against the secret word and spends attempts. Generic must
 * run before CheckWin or GetNumberOverLaps, since both read CurWord.
 */
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;
using System;

namespace GalbeVia
{
    public class GeneratorWord
    {
        private Dictionary<int, List<string>> AllOverlapsWords;
        public string CurWord;
        /// <summary>
        /// Holds every line of the resource as one entry, in file order; Generic draws both the
        /// secret word and its decoys from it.
        /// </summary>
        private List<string> DictSTR;
        private int EndNumberOverLaps;
        /// <summary>
        /// Decoys actually placed into GetString during the last Generic, in shuffled order;
        /// NumberOver holds one line per entry in the same order.
        /// </summary>
        public List<string> FailWord;
        public string GetString;
        /// <summary>
        /// Reset to 3 by each Generic and lowered by one on every failed CheckWin.
        /// </summary>
        public int NumberAttempts;
        /// <summary>
        /// One "matches/length" line per decoy, e.g. "3/5\n" for a five-letter decoy sharing three
        /// positions with CurWord.
        /// </summary>
        public string NumberOver;
        private readonly System.Random Rand;
        /// <summary>
        /// Filler characters; each slot of GetString that holds no word gets one of these picked at
        /// random.
        /// </summary>
        public string Symbols = "`!@#$%^&*()_+|?/\\;=-,~";

        public GeneratorWord(string Output = "Sort_word_rus")
        {
            FailWord = new List<string>();
            GetString = string.Empty;
            NumberOver = string.Empty;
            DictSTR = new List<string>();
            Rand = new System.Random();
            NumberAttempts = 3;
            EndNumberOverLaps = 0;
            AllOverlapsWords = new Dictionary<int, List<string>>();
            Initial(Output);
        }

        private void Initial(string Output)
        {
            // Loads the text asset named by Output from a Resources folder and splits it on '\n'
            // only, so each line becomes one word.
            var Word = Resources.Load<TextAsset>(Output);
            var sp = Word.text.Split('\n');
            if (sp.Length == 0) return;
            DictSTR = new List<string>();
            foreach (var line in sp)
            {
                DictSTR.Add(line);
            }
        }


        public void Generic()
        {
            // Clears the previous round so FailWord and NumberOver describe only this one.
            FailWord.Clear();
            NumberAttempts = 3;
            CurWord = DictSTR[Rand.Next(DictSTR.Count)];
            // Buckets same-length words by how many positions match CurWord, keys 1 to length-1,
            // so the word itself and words sharing no position are never offered as decoys.
            var genericAssocList = SearchSimilarWords.GenericAssocList(CurWord, DictSTR);
            foreach (var Bas in genericAssocList)
            {
                for (var i = 0; i < Bas.Value.Count; i++)
                {
                    var temp = Bas.Value[i];
                    var randomIndex = Rand.Next(Bas.Value.Count);
                    Bas.Value[i] = Bas.Value[randomIndex];
                    Bas.Value[randomIndex] = temp;
                }
            }
            // GetString has exactly 500 slots; IndexObj is the slot of the secret word.
            var maxSym = 500;
            var stTemlate = string.Empty;
            var IndexObj = Rand.Next(maxSym);
            var posCurstr = new List<int>();
            var randString = new List<string>();
            var randS = string.Empty;
            var maskOver = new List<int>();
            var sizeWord = CurWord.Length;
            // Each mask entry asks for one decoy with that many matching positions, e.g. a
            // 5-letter word gets two decoys matching 2 letters, one matching 1 and one matching 3.
            // Lengths outside 5 to 10 leave the mask empty, so the round has no decoys.
            switch (sizeWord)
            {
                case 5:
                    maskOver = new List<int> {2, 2, 1, 3};
                    break;

                case 6:
                    maskOver = new List<int> {2, 3, 3, 2, 1};
                    break;

                case 7:
                    maskOver = new List<int> {2, 2, 3, 4, 4, 1};
                    break;

                case 8:
                    maskOver = new List<int> {4, 2, 3, 4, 5, 6};
                    break;

                case 9:
                    maskOver = new List<int> {4, 3, 3, 4, 5, 6};
                    break;

                case 10:
                    maskOver = new List<int> {5, 4, 5, 2, 7, 4};
                    break;
            }
            randString = RandomSTR(genericAssocList, maskOver);
            // Draws one random slot per decoy; slots may repeat and may coincide with IndexObj.
            for (var j = 0; j < randString.Count; j++)
            {
                posCurstr.Add(Rand.Next(maxSym));
            }
            var id = 0;
            // Decoys are laid out in randString order by ascending slot, whichever drawn position
            // matched. A slot equal to IndexObj shows the secret word, and a repeated slot places
            // only one decoy, so FailWord can end up shorter than randString, with its last decoys
            // left out.
            for (var j = 0; j < maxSym; j++)
            {
                if (j == IndexObj)
                {
                    stTemlate += "<color=green>" + CurWord + "</color>";
                }
                else
                {
                    var flag = false;
                    foreach (var pos in posCurstr)
                    {
                        if (j != pos) continue;
                        var target = randString[id];
                        FailWord.Add(target);
                        var str = target;
                        stTemlate = stTemlate + "<color=green>" + str + "</color>";
                        id++;
                        flag = true;
                        break;
                    }
                    if (flag) continue;
                    stTemlate += Symbols[Rand.Next(Symbols.Length)];
                }
            }
            GetString = stTemlate;
            NumberOver = string.Empty;
            // Shuffles FailWord so the hint order in NumberOver does not follow the decoys' order
            // in GetString.
            for (var i = 0; i < FailWord.Count; i++)
            {
                var temp = FailWord[i];
                var randomIndex = Rand.Next(FailWord.Count);
                FailWord[i] = FailWord[randomIndex];
                FailWord[randomIndex] = temp;
            }
            foreach (var f in FailWord)
            {
                var Number = SearchSimilarWords.Search(CurWord, f);
                NumberOver = NumberOver + Number + "/" + CurWord.Length + "\n";
            }
        }

        /// <summary>
        /// Copies each bucket into a stack so words can be popped without altering the caller's
        /// lists; a popped word is gone, so no decoy is handed out twice unless the word list
        /// repeats it. Example: with bucket 2 holding one word, the mask {2, 2, 1} takes it, then
        /// falls back to bucket 1 for the next two.
        /// </summary>
        public List<string> RandomSTR(Dictionary<int, List<string>> ListWord, List<int> NumbersOverLaps)
        {
            var list = new List<string>();
            var temp = string.Empty;
            var AllWords = new Dictionary<int, Stack<string>>();
            foreach (var kvp in ListWord)
            {
                AllWords.Add(kvp.Key, new Stack<string>(kvp.Value));
            }
            foreach (var key in NumbersOverLaps)
            {
                temp = string.Empty;
                var index = key;
                // Loops until some bucket down to the lowest key yields a word. If every lower
                // bucket is empty, the loop stops once the index leaves the keys and that decoy
                // is left out.
                while (temp == string.Empty && AllWords.ContainsKey(index))
                {
                    temp = string.Empty;
                    if (AllWords[index].Count != 0)
                    {
                        temp = AllWords[index].Pop();
                    }
                    index--;
                }
                if (temp != string.Empty) list.Add(temp);
            }
            return list;
        }

        /// <summary>
        /// A guess wins when every position of CurWord matches it, or when it equals one fixed
        /// string; any other guess costs an attempt. The score is kept for GetNumberOverLaps.
        /// </summary>
        public bool CheckWin(string TargetString)
        {
            var result = false;
            EndNumberOverLaps = SearchSimilarWords.Search(CurWord, TargetString);
            if (EndNumberOverLaps == CurWord.Length || TargetString == "арбузян")
            {
                result = true;
            }
            else
            {
                NumberAttempts--;
            }
            return result;
        }

        /// <summary>
        /// Reports the last CheckWin score over the secret word's length, e.g. "4/5".
        /// </summary>
        public string GetNumberOverLaps()
        {
            return EndNumberOverLaps + "/" + CurWord.Length;
        }
    }

    public static class SearchSimilarWords
    {
        /// <summary>
        /// Counts positions where both strings hold the same character, walking Out's length. A
        /// shorter target throws at its end and the count so far is returned: Search("abc", "ab")
        /// gives 2, Search("apple", "ample") gives 4.
        /// </summary>
        public static int Search(string Out, string target)
        {
            var result = 0;
            try
            {
                for (var i = 0; i < Out.Length; i++)
                {
                    if (Out[i] == target[i])
                    {
                        result++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Returns words of OutWord's length, other than OutWord itself, whose match count is
        /// exactly Overlap.
        /// </summary>
        public static List<string> GenericWord(string OutWord, List<string> OutWords, int Overlap)
        {
            var list = new List<string>();
            foreach (var text1 in OutWords)
            {
                if (text1.Length != OutWord.Length) continue;
                if (OutWord == text1) continue;
                var Number = Search(OutWord, text1);
                if (Number == Overlap)
                {
                    list.Add(text1);
                }
            }
            return list;
        }

        /// <summary>
        /// Filters to same-length words once, then asks GenericWord for each match count from 1 to
        /// length-1; a word listed twice in OutWords appears twice in its bucket.
        /// </summary>
        public static Dictionary<int, List<string>> GenericAssocList(string OutWord, List<string> OutWords)
        {
            var dictionary = new Dictionary<int, List<string>>();
            var list1 = new List<string>();
            foreach (var str in OutWords)
            {
                if (str.Length == OutWord.Length)
                {
                    list1.Add(str);
                }
            }
            for (var i = 1; i < OutWord.Length; i++)
            {
                var list2 = GenericWord(OutWord, list1, i);
                dictionary.Add(i, list2);
            }
            return dictionary;
        }
    }
}
