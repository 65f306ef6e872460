namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class DadosintegracaoCrmGmModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string Metodo { get; set; }
        public string MotivoGm { get; set; }
        public string Opcao { get; set; }
        public string Fechar { get; set; }
        public string VeiculoNovo { get; set; }
    }
}
