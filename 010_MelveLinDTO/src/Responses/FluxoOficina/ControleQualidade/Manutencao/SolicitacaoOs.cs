namespace MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.Manutencao
{
    public class SolicitacaoOs
    {
        public string SolicitacaoAprovada { get; set; }
    }
}
