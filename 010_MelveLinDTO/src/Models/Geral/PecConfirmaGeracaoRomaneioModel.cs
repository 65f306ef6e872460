/*
 * Pairs attendance identification with the romaneio list whose generation is being confirmed.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecConfirmaGeracaoRomaneioModel
    {
        public DadosIdentificacaoAtendimentoModel IdentificacaoAtendimento { get; set; }
        public PecTipoRomaneioModel ListaRomaneio { get; set; }
    }
}
