namespace Models
{
    /// <summary>
    /// The base of the templates read from data: items, buildings and other objects' settings.
    /// </summary>
    public class TemplateBase
    {
    }
}
