namespace MelveLin.DTO.Models.Geral
{
    public class PecPreparaImportacaoCatalogoEletronicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Arquivo { get; set; }
    }
}
