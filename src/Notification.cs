/*
 * A serializable notification record with id, type, repeat flag, content and url, set through its
 * constructor.
 */
using System;

[Serializable]
public class Notification
{
    public string id;
    public int type;
    public bool repeat;
    public string content;
    public string url;

    public Notification(string id, int type, bool repeat, string content, string url)
    {
        this.id = id;
        this.type = type;
        this.repeat = repeat;
        this.content = content;
        this.url = url;
    }
}
