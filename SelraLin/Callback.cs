namespace SelraLin {
    /// <summary>
    /// Receives a finished request: the raw response text and the parsed result.
    /// </summary>
    public delegate void Callback(string response, JSObject obj);
}
