/*
 * One file operation on the save folder. Execute does the work at once (a read fills data);
 * Submit hands the task to GamePersist, which runs submitted tasks in the background in order.
 */
using System.IO;

public class PersistTask
{
    public enum Type
    {
        Read,
        Write,
        Delete
    }

    public Type type;
    public string path;
    public string data;

    public PersistTask(Type type, string path, string data)
    {
        this.type = type;
        this.path = path;
        this.data = data;
    }

    public void Execute()
    {
        switch (type)
        {
            case Type.Read:
                data = File.ReadAllText(path);
                break;
            case Type.Write:
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, data);
                break;
            case Type.Delete:
                File.Delete(path);
                break;
        }
    }

    public void Submit()
    {
        GamePersist.Submit(this);
    }
}
