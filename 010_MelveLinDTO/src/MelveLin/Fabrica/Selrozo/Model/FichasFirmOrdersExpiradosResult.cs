/*
 * Flag saying expired records exist, plus their total count.
 */
namespace MelveLin.Fabrica.Selrozo.Model
{
    public class FichasFirmOrdersExpiradosResult
    {
        public bool PossuiFichaExpirada { get; set; }
        public long Total { get; set; }
    }
}
