namespace ZYUtilTools
{
    /// <summary>
    /// Data shared by the DALs of one caller.
    /// </summary>
    public class HISDataObj
    {
        public string HospitalId { get; set; }
    }
}
