/*
 * Turns text level commands into game state. LevelDescription splits a '#'-separated description
 * into "Key>value" sections: victory conditions (with an optional 3D area), per-player function
 * cell counts that build each player's memory, AC lists and the skybox. AddObject handles one
 * "Op=coords|props" command, editing cell reliefs or creating objects over a box of cells, and
 * widens maxX/maxY/maxZ on every call. The two methods share ProgramsPlayers: AddO stores an
 * object's program under its name, and a later MaxNC entry for that name applies it through
 * ProgramParse. Objects therefore have to be added before the description that names them is
 * parsed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using GalbeVia;

namespace GalbeVia
{
    public class Parser
    {
        /// <summary>
        /// One past the highest coordinate reached by any AddObject call so far, on each axis; for
        /// example X:5*3 makes maxX at least 8. Only the constructor and Initial lower these
        /// values.
        /// </summary>
        public int maxX;
        public int maxY;
        public int maxZ;

        /// <summary>
        /// Maps an object name to the program text read from its AddO "Program" property.
        /// ProgramParse removes each entry once it has been used.
        /// </summary>
        private readonly Dictionary<string, string> ProgramsPlayers = new Dictionary<string, string>();
        /// <summary>
        /// Total function cells per player name from the last MaxNC section, rebuilt at the start
        /// of each LevelDescription call.
        /// </summary>
        public Dictionary<string, int> TempMaxCell = new Dictionary<string, int>();

        public Parser()
        {
            maxX = 0;
            maxY = 0;
            maxZ = 0;
        }

        /// <summary>
        /// Resets only the map extents; pending programs in ProgramsPlayers are kept.
        /// </summary>
        public void Initial()
        {
            maxX = 0;
            maxY = 0;
            maxZ = 0;
        }

        /// <summary>
        /// arrayMemory and _IfWin are replaced, while AC and the players in ArrayObject are added
        /// to, so repeated names throw from Dictionary.Add. Section keys that match no case,
        /// including the empty key produced by a leading or doubled '#', are skipped.
        /// </summary>
        public void LevelDescription(ref SkyBoxs _SB,
                                     ref List<VictoryConditions> _IfWin,
                                     ref Rect3D RectWin,
                                     ref Dictionary<string, TGameObject> ArrayObject,
                                     ref Dictionary<string, List<int>> AC,
                                     ref Dictionary<string, MemorySystem.Memory> arrayMemory,
                                     string Com)
        {
            TempMaxCell = new Dictionary<string, int>();
            List<VictoryConditions> _If = new List<VictoryConditions>();
            arrayMemory = new Dictionary<string, MemorySystem.Memory>();

            string[] Cmd = Com.Split('#');

            foreach (string cmd in Cmd)
            {
                string[] argsGagObj = cmd.Split('>');
                string[] arrayWin = null;
                string[] arRG = null;
                string[] FE = null;
                string[] x = null;
                string[] y = null;

                switch (argsGagObj[0])
                {
                    case "Win":
                        arrayWin = argsGagObj[1].Split(';');
                        foreach (string _V in arrayWin)
                        {
                            // A condition is "code{area}" and is cut at the braces into at most
                            // three parts; e.g. "2{X:1*2,Y:0,Z:3}" gives "2", "X:1*2,Y:0,Z:3" and
                            // "". A condition with no braces is just the code.
                            string[] _VC = _V.Split(new[] { '{', '}' }, 3);
                            VictoryConditions _VCC = (VictoryConditions)int.Parse(_VC[0]);

                            // Only a presence condition reads the area, and if several appear, the
                            // last one sets RectWin. Each axis is "name:start*size" with size
                            // defaulting to 1, so "X:1*2" is start 1, size 2 and "Y:0" is start 0,
                            // size 1.
                            if (_VCC == VictoryConditions.vicInPresence)
                            {
                                string[] _cordMin = _VC[1].Split(',');
                                string[] cordMinX = _cordMin[0].Split(new[] { ':', '*' }, 3);
                                string[] cordMinY = _cordMin[1].Split(new[] { ':', '*' }, 3);
                                string[] cordMinZ = _cordMin[2].Split(new[] { ':', '*' }, 3);

                                int mx = int.Parse(cordMinX[1]),
                                    my = int.Parse(cordMinY[1]),
                                    mz = int.Parse(cordMinZ[1]);
                                int sx = cordMinX.Length == 3 ? int.Parse(cordMinX[2]) : 1,
                                    sy = cordMinY.Length == 3 ? int.Parse(cordMinY[2]) : 1,
                                    sz = cordMinZ.Length == 3 ? int.Parse(cordMinZ[2]) : 1;

                                RectWin = new Rect3D(mx, sx,
                                                     my, sy,
                                                     mz, sz);
                            }
                            _If.Add(_VCC);
                        }
                        break;
                    // Each entry is "name:n1,n2,...", and the counts are summed; e.g. "P:4,2"
                    // gives the list [4,2] and CountCell 6.
                    case "MaxNC":
                        arRG = argsGagObj[1].Split(';');
                        foreach (string cmnc in arRG)
                        {
                            string[] _cmnc = cmnc.Split(':');
                            string[] _lnc = _cmnc[1].Split(',');
                            List<int> _lmnc = new List<int>();
                            int CountCell = 0;

                            for (int i_cmnc = 0; i_cmnc < _lnc.Length; i_cmnc++)
                            {
                                int _icmnc = int.Parse(_lnc[i_cmnc]);
                                _lmnc.Add(_icmnc);
                                CountCell += _icmnc;
                            }

                            TempMaxCell.Add(_cmnc[0], CountCell);

                            // work with player only
                            TPlayer _PL = ArrayObject[_cmnc[0]] as TPlayer;
                            // The name must already be an object in ArrayObject that is a TPlayer.
                            // With more than one count, the raw count text (e.g. "4,2") is also
                            // kept as the player's BeginStaticFunctions start property.
                            if (_lnc.Length > 1) { _PL.StartProperties.Add("BeginStaticFunctions", _cmnc[1]); }

                            _PL.TransPlayer.InitialMaxFunction(_lnc.Length, _lmnc);

                            // The player's memory is sized to the total cell count and tied to the
                            // player's carriage before AddFunctionInitial runs.
                            MemorySystem.Memory mem = new MemorySystem.Memory(CountCell);
                            mem.carriage = _PL.TransPlayer;
                            mem.AddFunctionInitial(1, true);

                            arrayMemory.Add(_cmnc[0], mem);

                            // Runs after the memory exists, so a program stored by AddO for this
                            // player is loaded onto a fully set-up carriage.
                            ProgramParse(ref _PL);
                        }
                        break;
                    // Same "name:n1,n2" format as MaxNC, but here only the list of counts is
                    // stored in AC under the name.
                    case "AC":
                        arRG = argsGagObj[1].Split(';');
                        foreach (string ncfac in arRG)
                        {
                            string[] _cfac = ncfac.Split(':');
                            string[] _lnf = _cfac[1].Split(',');
                            List<int> _lmnf = new List<int>();
                            int CountCell = 0;

                            for (int i_cnf = 0; i_cnf < _lnf.Length; i_cnf++)
                            {
                                int _icnf = int.Parse(_lnf[i_cnf]);
                                _lmnf.Add(_icnf);
                                CountCell += _icnf;
                            }

                            AC.Add(_cfac[0], _lmnf);
                        }
                        break;
                    // The value is the integer index of the SkyBoxs enum.
                    case "SB": _SB = (SkyBoxs)int.Parse(argsGagObj[1]); break;
                }
            }
            // Always assigned, so a description without a Win section leaves an empty condition
            // list.
            _IfWin = _If;
        }

        /// <summary>
        /// Looks up the player's Name property; if no program is pending it returns at once.
        /// Otherwise it loads the program, resets the position and removes the entry, so a second
        /// call for the same player does nothing.
        /// </summary>
        public void ProgramParse(ref TPlayer Player)
        {
            string _program;
            string _playername = Player.Properties["Name"];
            if (!ProgramsPlayers.TryGetValue(_playername, out _program)) return;
            else
            {
                Player.TransPlayer.Initial(_program);
                Player.TransPlayer.ResetPosition(true);
                ProgramsPlayers.Remove(_playername);
            }
        }

        /// <summary>
        /// Returns the last object created by AddO and null for every other operation.
        /// </summary>
        public TGameObject AddObject(ref IBuffer buffer,
                                     ref TMap CurMap,
                                     ref Dictionary<string, TGameObject> ArrayObject,
                                     string Com)
        {
            TGameObject CObj = null;
            bool _setR = true;
            Reliefs _Reliefs = Reliefs.rlfCube;
            Materials _Materials = Materials.matMetalBlueCorner;

            // For example, "AddO=X:2*2,Y:0,Z:1|Type>0&Name>Bot" splits into the operation, the
            // coordinate list and the property list. Coordinates split into at most five fields:
            // X, Y, Z and two optional extra values.
            string[] Add = Com.Split(new[] { '=', '|' }, 3);
            string[] _coord = Add[1].Split(new[] { ',' }, 5);

            int _X,
                _Y,
                _Z,
                _Width,
                _High,
                _Depth;

            string[] X = _coord[0].Split(new[] { ':', '*' }, 3);
            string[] Y = _coord[1].Split(new[] { ':', '*' }, 3);
            string[] Z = _coord[2].Split(new[] { ':', '*' }, 3);

            _X = int.Parse(X[1]);
            _Y = int.Parse(Y[1]);
            _Z = int.Parse(Z[1]);
            _Width = X.Length == 3 ? int.Parse(X[2]) : 1;
            _High = Y.Length == 3 ? int.Parse(Y[2]) : 1;
            _Depth = Z.Length == 3 ? int.Parse(Z[2]) : 1;

            switch (Add[0])
            {
                // Creates nothing, but the extents below are still widened.
                case "ShiftX":
                    break;
                case "Add":
                    // The value after ':' in the fourth field sets the relief and the fifth sets
                    // the material; without them every cell in the box gets the default cube
                    // relief.
                    if (_coord.Length == 5)
                    {
                        string[] mat = _coord[3].Split(new[] { ':' }, 2);
                        string[] rel = _coord[4].Split(new[] { ':' }, 2);
                        _Reliefs = (Reliefs)int.Parse(mat[1]);
                        string sm = rel[1];
                        int im = int.Parse(sm);
                        _Materials = (Materials)im;
                    }
                    for (int i = _Z; i < _Z + _Depth; i++)
                        for (int j = _Y; j < _Y + _High; j++)
                            for (int k = _X; k < _X + _Width; k++)
                                CurMap.ToCoordinateCube(k, j, i).CurrentRelief = _Reliefs;
                    break;
                // Clears the relief of every cell in the box.
                case "Del":
                    for (int i = _Z; i < _Z + _Depth; i++)
                    {
                        for (int j = _Y; j < _Y + _High; j++)
                        {
                            for (int k = _X; k < _X + _Width; k++)
                            {
                                if (CurMap.ToCoordinateCube(k, j, i).CurrentRelief != Reliefs.rlfNone)
                                    CurMap.ToCoordinateCube(k, j, i).CurrentRelief = Reliefs.rlfNone;
                            }
                        }
                    }
                    break;
                // Acts only on the single cell at the start coordinate, ignoring the sizes; _setR
                // turns false when there is no cell there.
                case "SetR":
                    string[] rel1 = _coord[3].Split(new[] { ':' }, 2);

                    _Reliefs = (Reliefs)int.Parse(rel1[1]);

                    if (CurMap.ToCoordinateCube(_X, _Y, _Z) != null)
                        CurMap.ToCoordinateCube(_X, _Y, _Z).CurrentRelief = _Reliefs;
                    else
                        _setR = false;

                    break;
                case "SetM":
                    string[] mat1 = _coord[3].Split(new[] { ':' }, 2);

                    _Materials = (Materials)int.Parse(mat1[1]);

                    break;
                // Builds one object per cell in the box. _masgRef grows by "1" per cell, so names
                // stay unique: "Bot", "Bot1", "Bot11".
                case "AddO":
                    {
                        string _masgRef = string.Empty;

                        for (int i = _Z; i < _Z + _Depth; i++)
                        {
                            for (int j = _Y; j < _Y + _High; j++)
                            {
                                for (int k = _X; k < _X + _Width; k++)
                                {
                                    #region Objects Tank
                                    // Properties are "Key>Value" pairs joined by '&' and are
                                    // parsed again for each cell, giving each object its own
                                    // dictionary and carriage.
                                    string[] _NOne = Add[2].Split('&');
                                    string[] _NTwo = null;
                                    string _TypeObject = null;
                                    string _Property = null;
                                    Dictionary<string, string> _dicppto = new Dictionary<string, string>();

                                    Carriage _Carr = new Carriage(0);
                                    foreach (string _N1 in _NOne)
                                    {
                                        _NTwo = _N1.Split('>');
                                        switch (_NTwo[0])
                                        {
                                            // The type picks the class below and is not stored as
                                            // a property.
                                            case "Type":
                                                _TypeObject = _NTwo[1];
                                                continue;

                                            case "Name":
                                                _Property = _NTwo[1] + _masgRef;
                                                _dicppto.Add(_NTwo[0], _Property);
                                                continue;

                                            // Needs Name to come earlier in the string, because
                                            // the program is stored under the finished name. The
                                            // program is also loaded into this object's own
                                            // carriage.
                                            case "Program":
                                                _Property = _NTwo[1];
                                                ProgramsPlayers.Add(_dicppto["Name"], _Property);
                                                _Carr.Initial(_Property);
                                                _dicppto.Add(_NTwo[0], _Property);
                                                continue;
                                        }

                                        _Property = _NTwo[1];
                                        _dicppto.Add(_NTwo[0], _Property);
                                    }

                                    // Codes 0 to 4 take the carriage and 5 to 9 take only a
                                    // position. The id is the number of objects already
                                    // registered, so each new object gets the next index.
                                    switch (_TypeObject)
                                    {
                                        case "0": CObj = new THuman(_Carr, new Position(k, j, i), ArrayObject.Count.ToString()); break;
                                        case "1": CObj = new TPicker(_Carr, new Position(k, j, i), ArrayObject.Count.ToString()); break;
                                        case "2": CObj = new TEnergyBot(_Carr, new Position(k, j, i), ArrayObject.Count.ToString()); break;
                                        case "3": CObj = new TScout(_Carr, new Position(k, j, i), ArrayObject.Count.ToString()); break;
                                        case "4": CObj = new TTurret(_Carr, new Position(k, j, i), ArrayObject.Count.ToString()); break;
                                        case "5": CObj = new TResource(new Position(k, j, i), ArrayObject.Count.ToString()); break;
                                        case "6": CObj = new TSWitch(new Position(k, j, i), ArrayObject.Count.ToString()); break;
                                        case "7": CObj = new TTeleport(new Position(k, j, i), ArrayObject.Count.ToString()); break;
                                        case "8": CObj = new TBarrier(new Position(k, j, i), ArrayObject.Count.ToString()); break;
                                        case "9": CObj = new TLamp(new Position(k, j, i), ArrayObject.Count.ToString()); break;
                                    }

                                    CObj.buffer = buffer;
                                    CObj.Initial(ref _dicppto);
                                    // The object is registered both globally by name and in the
                                    // list of its map cell; a name that is already used makes Add
                                    // throw.
                                    ArrayObject.Add(_dicppto["Name"], CObj);
                                    CurMap.ToCoordinateCube(k, j, i).AddObject(_dicppto["Name"]);
                                    #endregion
                                    _masgRef += "1";
                                }
                            }
                        }
                        break;
                    }
            }

            // Runs for every operation, even when no cell changed, and uses the box size; e.g.
            // Z:1*3 raises maxZ to at least 4.
            if (_Width + _X > maxX) maxX = _Width + _X;
            if (_High + _Y > maxY) maxY = _High + _Y;
            if (_Depth + _Z > maxZ) maxZ = _Depth + _Z;

            return CObj;
        }
    }
}
