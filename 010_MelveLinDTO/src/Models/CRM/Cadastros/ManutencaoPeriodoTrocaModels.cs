/*
 * Holds one row with lowercase names; every field is a string except empresa, revenda and
 * periodoTroca.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class ManutencaoPeriodoTrocaModels
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public string desPeriodo { get; set; }
        public string marca { get; set; }
        public string modelo { get; set; }
        public string familia { get; set; }
        public string familiaGrupo { get; set; }
        public string tipoPeriodo { get; set; }
        /// <summary>
        /// periodo is text, while periodoTroca below it is an int.
        /// </summary>
        public string periodo { get; set; }
        public string verificaKMVeiculo { get; set; }
        public int periodoTroca { get; set; }
    }
}
