/*
 * Builds a level from JSON stored on the task. It writes the raw text to a file named after the
 * task, ignoring any I/O failure, and decompresses the text when the task is flagged compressed.
 * It then deserializes a TLevel, stamps the task id and runs Initialization with the buffer.
 */
using System.IO;
using GalbeVia;

public class JSONGenerationLevel : IUdapterGenerLevel
{
    TLevel IUdapterGenerLevel.Generation(ref IBuffer buffer, Task taskLevel)
    {
        string json =  taskLevel.GetJsonMap();

        try
        {
            using (StreamWriter writer = new StreamWriter(@"C:/jsonTo/" + taskLevel.GetName() + ".txt"))
            {
                writer.Write(json);
            }
        }
        catch { }
        
        

        TLevel level = null;

        if(taskLevel.IsCompress)
        {
            json = CompressorString.DeCompressString(json);
        }

        level = SerializationAPI.Deserialize< TLevel>(json);

        level.id = taskLevel.GetId();

        level.Initialization(ref buffer);
        return level;
    }
}
