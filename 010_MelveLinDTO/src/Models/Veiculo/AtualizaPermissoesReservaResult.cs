/*
 * Returns reservation screen settings as on/off flags for individual fields, tabs and buttons,
 * plus two field-name strings and a TextoSituacaoNegociacao text.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AtualizaPermissoesReservaResult
    {
        /// <summary>
        /// These two strings carry field names rather than field values; apart from
        /// TextoSituacaoNegociacao, every other property is a bool flag.
        /// </summary>
        public string PropostaContratoCampoNome { get; set; }
        public string NomeCampoChassi { get; set; }
        public bool ClienteReserva { get; set; }
        public bool ObsReserva { get; set; }
        public bool VendedorRes { get; set; }
        public bool DataInicioRes { get; set; }
        public bool DataFimRes { get; set; }
        public bool TelaManutencaoReserva { get; set; }
        public bool AbaReservaFuncao53 { get; set; }
        public bool BotaoCancelarReserva { get; set; }
        public bool MostraSituacaoNegociacao { get; set; }
        public string TextoSituacaoNegociacao { get; set; }
        public bool BtnIntegraSalesVisible { get; set; }
    }
}
