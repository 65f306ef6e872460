namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Row of the PPA report (RelManutencaoPpaModulo): the VWB_PPA record plus the dealer data the
    /// table does not store.
    /// </summary>
    public class ImpressaoVwbPpaModel : VwbPpaModel
    {
        public string NomeFantasia { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeUsuario { get; set; }
        public string NumeroDn { get; set; }
        public int CodigoRegiao { get; set; }
    }
}
