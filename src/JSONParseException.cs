using System;

// A server answer that is not JSON; the message is the answer's text.
public class JSONParseException : Exception
{
    public JSONParseException(string text) : base(text)
    {
    }
}
