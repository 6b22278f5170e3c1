using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// One read, write or delete of a save file. Execute does it at once; Submit hands it to a
/// background thread, which does the submitted tasks one after another in the order they came.
/// A read leaves the file's text in data, and throws when there is no file.
/// </summary>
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

    private static Queue<PersistTask> queue = new Queue<PersistTask>();
    private static Thread worker;

    public PersistTask(Type type, string path)
    {
        this.type = type;
        this.path = path;
    }

    public PersistTask(Type type, string path, string data) : this(type, path)
    {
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

    /// <summary>
    /// The thread is not a background one, so the app does not end before the last write is done.
    /// </summary>
    public void Submit()
    {
        lock (queue)
        {
            queue.Enqueue(this);
            if (worker == null)
            {
                worker = new Thread(RunQueue);
                worker.Start();
            }
        }
    }

    private static void RunQueue()
    {
        while (true)
        {
            PersistTask task;
            lock (queue)
            {
                if (queue.Count == 0)
                {
                    worker = null;
                    return;
                }
                task = queue.Dequeue();
            }
            try
            {
                task.Execute();
            }
            catch (IOException e)
            {
                Debug.LogException(e);
            }
        }
    }
}
