/*
 * Summarizes a renegotiation query by pairing header data with the new duplicates and the earlier
 * titles.
 */
namespace MelveLin.DTO.Results.Financeiro;

    public class RenegociacaoTituloConsultaResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Usuario { get; set; }
        public long Titulo { get; set; }
        public string Cliente { get; set; }
        public string Departamento { get; set; }
        public string Origem { get; set; }
        public decimal Valor { get; set; }
        public string Banco { get; set; }
        public int Operacao { get; set; }
        public DateTime DataEmissao { get; set; }
        /// <summary>
        /// Duplicatas and TituloAntigo have no initializer, so both are null until they are
        /// assigned.
        /// </summary>
        public List<RenegociacaoNovoTituloDuplicataResult> Duplicatas { get; set; }
        public IList<RenegociacaoAntigoTituloResult> TituloAntigo { get; set; }
    }
