/*
 * Inherits every member of OfiFichaSeguimento and adds string names and descriptions alongside
 * them, so the base-class fields come through unchanged in this response.
 */
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class DadosGeraisResponse : OfiFichaSeguimento
    {
        public string NomeRevenda { get; set; }
        public string DescricaoPacote { get; set; }
        public string NomeMarca { get; set; }
        public string DescricaoCombustivel { get; set; }
        public string DescricaoCategoria { get; set; }
        public string DescricaoModelo { get; set; }
        public string DescricaoTipoVeiculo { get; set; }
        /// <summary>
        /// ContratoManutencao is a string here, not a flag.
        /// </summary>
        public string ContratoManutencao { get; set; }
        public string DescricaoDetalhamentoEngenharia { get; set; }
        public string DescricaoDuracaoTestDrive { get; set; }
    }
}
