/*
 * Shortens strings by swapping known substrings for two-character keys. Initial loads the
 * substring-to-key table from a resource and sets counter so that GetKey numbers new keys after
 * the loaded entries. RefreshDictionary scans text to add quoted words, colon-prefixed names and
 * '#' ids. CompressString and DeCompressString apply the table in opposite orders, and
 * SaveDictionaryToJson writes it back out. The members share the static dict and counter, and dict
 * stays null until Initial runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalbeVia;
using UnityEngine;
using Console = System.Console;
using Random = System.Random;

public static class CompressorString
{
    public static int counter = 0;
    public static Dictionary<string, string> dict;
    
    public static void Initial()
    {
        dict = new Dictionary<string, string>();
        counter = 0;
        
        //Load dictionary from File.json
        LoadDictionary();
        // New keys are numbered starting from the count of loaded entries.
        counter = dict.Count;
    }

    //load dictionary from resources
    public static void LoadDictionary()
    {
        var json = Resources.Load<TextAsset>("dictionaryCompressor").text;
        
        Dictionary<string, string> jsonD = new Dictionary<string, string>();
        jsonD = SerializationAPI.Deserialize<Dictionary<string, string>>(json);
        
        foreach (var item in jsonD)
        {
            dict.Add((item.Key).Replace('\u007f', '\"'), (item.Value).Replace('\u007f', '\"'));
        }
    }

    //compress string by dict
    public static string CompressString(string str)
    {
        foreach(KeyValuePair<string,string> words in dict)
        {
            // Replacements run in table order, so a later entry can also rewrite text produced by
            // an earlier one.
            str = str.Replace(words.Key, words.Value);
        }
        return str;
    }

    //uncompress string by dict
    public static string DeCompressString(string str)
    {
        // Undoes the replacements in reverse order, restoring the later substitutions first.
        foreach(KeyValuePair<string,string> words in dict.Reverse())
        {
            str = str.Replace(words.Value, words.Key);
        }
        return str;
    }


    //Create a unique key for new group
    public static string GetKey()
    {
        String strKey = string.Empty;

        // For counter 23, a is 2 + 0x3F = 65 ('A') and b is 3 + 0x30 = 51 ('3'), giving "A3"; the
        // second character is always a single digit, so each counter value yields a distinct pair.
        int a = counter / 10 + 0x3F;
        int b = counter % 10 + 0x30;
    
        Char g = (char) a;
        Char h = (char) b;
    
        strKey += g;
        strKey += h;
    
        counter += 1;

        return strKey;
    }

    //Create dictionary of word groups
    //Find words and adding to dictionary
    public static void RefreshDictionary(string str)
    {
        //Creating name group
        bool work = false;
        string word = string.Empty;
        
        foreach (Char l in str)
        {
            // Pass one collects runs of letters, digits, quotes, '$', '_' and '.'; a run is stored
            // when a separator ends it, it is longer than 4 characters and it starts and ends with
            // a quote, such as a quoted three-letter word.
            if (Char.IsLetter(l) || l == '\"' || l == '$' || l == '_' || l == '.' || Char.IsNumber(l))
            {
                work = true;
                word += l;
            }
            else if(work && word.Length > 4 && word[0] == '\"' && word[word.Length-1] == '\"')
            {
                // Existing entries keep their key, so repeated words get no new code.
                if(!dict.ContainsKey(word)) dict.Add(word, GetKey());
                work = false;
                word = string.Empty;            
            }
            else
            {
                work = false;
                word = string.Empty;
            }
        }
        
        //Creating observer group
        work = false;
        word = string.Empty;
        
        foreach (Char l in str)
        {
            // Pass two keeps runs of letters and ':' that begin with ':' and have at least one
            // more character.
            if (Char.IsLetter(l) || l == ':')
            {
                work = true;
                word += l;
            }
            else if(work && word.Length > 1 && word[0] == ':')
            {
                if(!dict.ContainsKey(word)) dict.Add(word, GetKey());
                work = false;
                word = string.Empty;            
            }
            else
            {
                work = false;
                word = string.Empty;
            }
        }
        
        //Creating hash id group
        foreach (Char l in str)
        {
            // Pass three keeps runs of letters, digits and '#' that begin with '#' and are more
            // than five characters long.
            if (Char.IsLetter(l) || Char.IsNumber(l) || l == '#')
            {
                work = true;
                word += l;
            }
            else if(work && word.Length > 5 && word[0] == '#')
            {
                if(!dict.ContainsKey(word)) dict.Add(word, GetKey());
                work = false;
                word = string.Empty;            
            }
            else
            {
                work = false;
                word = string.Empty;
            }
        }

        Console.WriteLine("Compressor: Refresh dictionary success. Size: " + dict.Count);
    }

    //Save data from code to dictionary.Json
    public static void SaveDictionaryToJson()
    {
        Dictionary<string,string> json = new Dictionary<string, string>();
        foreach (KeyValuePair<string,string> words in dict)
        {
            json.Add((words.Key).Replace('\"', '\u007f'), (words.Value).Replace('\"', '\u007f'));
        }

        {
            string str = SerializationAPI.Serialize(json);
            // Written as a .txt file under Application.dataPath, while LoadDictionary reads the
            // "dictionaryCompressor" TextAsset through Resources.
            using (StreamWriter outputFile = new StreamWriter(Application.dataPath + "/dictionaryCompressor.txt"))
            {
                outputFile.Write(str);
            }
        }
    }
}
