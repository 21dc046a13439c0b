namespace Melvato.Util
{
    /// <summary>
    /// Version and kind of the running OS as OsInformation.GetOsClassification reports it.
    /// </summary>
    public class OsClassification : OsInformation.Classification
    {
        public OsClassification()
        {
        }
    }
}
