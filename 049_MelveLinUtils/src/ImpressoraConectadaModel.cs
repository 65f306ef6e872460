/*
 * Holds a printer's id and name with its Empresa and Revenda numbers and its host endpoint text.
 */
namespace MelveLin.Utils
{
    public class ImpressoraConectadaModel
    {
        #region properties
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int IdImpressora { get; set; }
        public string NomeImpressora { get; set; }
        public string HostEndPoint { get; set; }
        #endregion
    }
}
