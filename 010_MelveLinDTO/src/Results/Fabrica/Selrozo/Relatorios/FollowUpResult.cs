/*
 * Models a follow-up grid report. CabecalhoSemanas gives the column headers, each with a Coluna
 * number, name, tooltip and date range. A row is a list of cells, and each cell carries its own
 * Coluna number, a display value and the fichas behind it, each with a last-contact date and
 * client name. Rows appear both grouped per salesperson in Vendedores and flat in Resultado.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class FollowUpResult
    {
        public List<FollowUpSemanasResult> CabecalhoSemanas { get; set; }

        public List<FollowUpVendedorResult> Vendedores { get; set; }

        public List<FollowUpVendedorLinhaResult> Resultado { get; set; }
    }

    public class FollowUpVendedorResult
    {
        public int VendedorUsuario { get; set; }

        public string VendedorNome { get; set; }

        public List<FollowUpVendedorLinhaResult> Linhas { get; set; }
    }

    public class FollowUpVendedorLinhaResult
    {
        public List<FollowUpColunaResult> Colunas { get; set; }
    }

    public class FollowUpColunaResult
    {
        public int Coluna { get; set; }
        public string Valor { get; set; }

        public List<FollowUpColunaDetalhesResult> Detalhes { get; set; }
    }

    public class FollowUpColunaDetalhesResult
    {
        /// <summary>
        /// Ficha is a string here, while the other report rows in this namespace hold it as a long.
        /// </summary>
        public string Ficha { get; set; }

        public DateTime DtaUltimoContato { get; set; }

        public string ClienteNome { get; set; }
    }

    public class FollowUpSemanasResult
    {
        public int Coluna { get; set; }

        public string Nome { get; set; }

        public string ToolTip { get; set; }

        /// <summary>
        /// DtaInicial and DtaFinal bound the column's period; neither is nullable, so both always
        /// carry a date.
        /// </summary>
        public DateTime DtaInicial { get; set; }

        public DateTime DtaFinal { get; set; }
    }
}
