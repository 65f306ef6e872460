namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbRecebimentoVeiculoModel : VwbRecebimentoVeiculoBaseModel
    {
        public DateTime DtaChegada { get; set; }
    }
}
