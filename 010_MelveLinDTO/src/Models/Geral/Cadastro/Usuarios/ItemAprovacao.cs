/*
 * Describes one approval item. It holds the filial, approval and Os codes, the client, vehicle and
 * plate, the consultant, the requested percentages and values for parts and for services, an
 * observation, the issue date, and a function code with its description.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class ItemAprovacao
    {
        public string CodigoFilial { get; set; }
        public string CodigoAprovacao { get; set; }
        public string CodigoOs { get; set; }
        public string NomeCliente { get; set; }
        public string Veiculo { get; set; }
        public string Placa { get; set; }
        public string NomeConsultor { get; set; }
        public double PorcentagemPecasSolicitado { get; set; }
        public double ValorPecasSolicitado { get; set; }
        public double PorcentagemServicosSolicitado { get; set; }
        public double ValorServicosSolicitado { get; set; }
        public string ObservacaoIda { get; set; }
        /// <summary>
        /// The issue date is kept as a string rather than a DateTime, so parsing and formatting are
        /// left to whoever reads it.
        /// </summary>
        public string DataEmissaoOs { get; set; }
        public int CodigoFuncao { get; set; }
        public string DescricaoFuncao { get; set; }
    }
}
