/// <summary>
/// Configure takes string key/value settings, and Run returns a bool.
/// </summary>
internal interface IConfigurableTask
{
    void Configure(System.Collections.Generic.Dictionary<string, string> configuration);

    bool Run();
}
