// Stand-in for the native pop-up plug-in: each dialog prints what it would show.
using System;

public class MobileNativeMessage
{
    public MobileNativeMessage(string title, string message) => Console.WriteLine("dialog: " + title + " - " + message);
}

public class MobileNativeRateUs
{
    string title, message, url;

    public MobileNativeRateUs(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void SetAppleId(string appleId) { }
    public void SetAndroidAppUrl(string appUrl) => url = appUrl;
    public void Start() => Console.WriteLine("rate dialog: " + title + " - " + message + " (" + url + ")");
}
