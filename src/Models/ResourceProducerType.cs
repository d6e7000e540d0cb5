namespace Models
{
    /// <summary>
    /// The kinds of resource producer; each has its template in the producer data file under the
    /// same name.
    /// </summary>
    public enum ResourceProducerType
    {
        Tree,
        Stone
    }
}
