/*
 * Keeps the lines logged while a program runs and pushes them to listeners through the buffer.
 * AddLine appends a LineData and notifies with that single line under
 * on_GamePlay_ShowLogsExecution. Show sends the whole list under the same key, so receivers get
 * either one line or the list. Clear empties the list without notifying.
 */
using System.Collections.Generic;
using UnityEngine;
using GalbeVia;

/// <summary>
/// Класс для логов выполнения командной строки
/// </summary>
public class LogsExecution
{
    public List<LineData> inputLogs;
    private readonly IBuffer buffer;

    public LogsExecution(ref IBuffer buffer)
    {
        this.buffer = buffer;
        inputLogs = new List<LineData>();
    }

    public enum TypeMessage
    {
        Info, Warning, Error
    }

    /// <summary>
    /// One log entry: the message kind, the command and position it refers to, the player id, the
    /// quant number at that moment, and the text.
    /// </summary>
    public struct LineData
    {
        public string textError;
        public TypeMessage type;
        public PositionCor position;
        public string idPlayer;
        public Commands command;
        public int currentQuant;                       

        public LineData(TypeMessage type, Commands command, PositionCor position, string idPlayer, int currentQuant, string textError)
        {
            this.type = type;
            this.textError = textError;
            this.position = position;
            this.idPlayer = idPlayer;
            this.command = command;
            this.currentQuant = currentQuant;
        }
    }

    public void AddLine(LineData lineData)
    {
        inputLogs.Add(lineData);
        buffer.Notify(keyEvents.on_GamePlay_ShowLogsExecution, lineData);                        
    }

    public void Clear()
    {
        inputLogs.Clear();
    }

    public void Show()
    {
        buffer.Notify(keyEvents.on_GamePlay_ShowLogsExecution, inputLogs);
    }

}
