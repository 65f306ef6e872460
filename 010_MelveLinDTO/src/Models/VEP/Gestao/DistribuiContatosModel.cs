using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP.Gestao
{
    /// <summary>
    /// One client row in contact distribution, with purchase metrics and derived display fields.
    /// </summary>
    public class DistribuiContatosModel
    {
        /// <summary>
        /// Código cliente
        /// </summary>
        public int Cliente { get; set; }
        /// <summary>
        /// Nome cliente
        /// </summary>
        public string NomeCliente { get; set; }
        /// <summary>
        /// Segmento do cliente
        /// </summary>
        public int? Segmento { get; set; }
        /// <summary>
        /// Descrição do segmento
        /// </summary>
        public string DesSegmento { get; set; }
        /// <summary>
        /// Classificação CNPJ
        /// </summary>
        public string ClassificacaoCliente { get; set; }
        /// <summary>
        /// Nome do contato
        /// </summary>
        public string NomeContato { get; set; }
        /// <summary>
        /// Coluna telefone unificado de dde e telefone do cliente
        /// </summary>
        public string ColunaTelefone
        {
            get
            {
                // Returns text when only one part exists, e.g. DDD 11 with no number gives "11 -
                // ".
                if(DDDTelefone.HasValue || Telefone.HasValue)
                {
                    return $"{DDDTelefone} - {Telefone}";
                }
                return null;
            }
        }
        /// <summary>
        /// Número telefone do cliente
        /// </summary>
        public long? Telefone { get; set; }
        /// <summary>
        /// DDD telefone do cliente
        /// </summary>
        public int? DDDTelefone { get; set; }
        /// <summary>
        /// Data último contato
        /// </summary>
        public DateTime? DataUltimoContato { get; set; }
        /// <summary>
        /// Último contato código
        /// </summary>
        public long UltimoContato { get; set; }
        /// <summary>
        /// Último vendedor
        /// </summary>
        public string UltimoVendedor { get; set; }
        /// <summary>
        /// Vendedor carteira
        /// </summary>
        public string VendedorCarteira { get; set; }
        /// <summary>
        /// Data última venda
        /// </summary>
        public DateTime? DataUltimaVenda { get; set; }
        /// <summary>
        /// Recência em dias
        /// </summary>
        public int RecenciaEmDias
        {
            get
            {
                // Days since the last sale minus one; a sale 10 full days ago gives 9.
                if(DataUltimaVenda.HasValue)
                {
                    return (DateTime.Now - DataUltimaVenda.Value).Days - 1;
                }
                // Fixed value used when there has never been a sale, so such clients count as the
                // most distant.
                return 44378;
            }
        }
        /// <summary>
        /// Valor última venda
        /// </summary>
        public decimal ValorUltimaVenda { get; set; }
        /// <summary>
        /// Código da situação de crédito
        /// </summary>
        public char SituacaoCredito { get; set; }
        /// <summary>
        /// Descrição da situação
        /// </summary>
        public string DescricaoSituacao
        {
            get
            {
                // Only '0' and '1' are known; any other code shows an empty description.
                switch (SituacaoCredito)
                {
                    case '0': return "Não Aprovado";
                    case '1': return "Aprovado";
                    default: return "";
                }
            }
        }
        /// <summary>
        /// Compras no mês
        /// </summary>
        public decimal ComprasMes { get; set; }
        /// <summary>
        /// Compras no mês anterior
        /// </summary>
        public decimal ComprasMesAnterior { get; set; }
        /// <summary>
        /// Diferença percentual de compras do mês para o mês anterior
        /// </summary>
        public double DiferencaPercentual { get; set; }
        /// <summary>
        /// Média compra mensal
        /// </summary>
        public decimal MediaCompraMensal { get; set; }
        /// <summary>
        /// Diferença percentual do mês com o mês instituido
        /// </summary>
        public double DiferencaPercentualMesEInst { get; set; }
        /// <summary>
        /// Ícone da diferença percentual do mês com o mês instituido - Verde / Vermelho
        /// </summary>
        [RegularExpression("[GR]", ErrorMessage = "G - Ícone verde R - Ícone vermelho")]
        public char IconeDiferencaPercMesEInst
        {
            get
            {
                // Zero counts as red here, while zero ticket variation shows green.
                if(DiferencaPercentualMesEInst > 0)
                {
                    return 'G';
                }
                else
                {
                    return 'R';
                }
            }
        }
        /// <summary>
        /// Participação do cliente no faturamento anual
        /// </summary>
        public double ParticipacaoClienteFatAnual { get; set; }
        /// <summary>
        /// Participação do cliente no faturamento mensal
        /// </summary>
        public double ParticipacaoClienteFatMensal { get; set; }
        /// <summary>
        /// Frequência compra Ano 
        /// </summary>
        public int? FrequenciaAno { get; set; }
        /// <summary>
        /// Frequência compra Mês 
        /// </summary>
        public int? FrequenciaMes { get; set; }
        /// <summary>
        /// Tiket médio último mês
        /// </summary>
        public double TicketMedioUltimoMes { get; set; }
        /// <summary>
        /// Tiket médio anual
        /// </summary>
        public double TicketMedioAno { get; set; }
        /// <summary>
        /// Variação tiket médio anual mensal
        /// </summary>
        public double VariacaoTicketMedioAnoMes { get; set; }
        /// <summary>
        /// Ícone variação tiket médio anual mensal verde / vermelho
        /// </summary>
        [RegularExpression("[GR]", ErrorMessage = "G - Ícone verde R - Ícone vermelho")]
        public char IconeVarTicketMedioAnoMes
        {
            get
            {
                // Non-negative variation, including zero, is green.
                if(VariacaoTicketMedioAnoMes >= 0)
                {
                    return 'G';
                }
                else
                {
                    return 'R';
                }
            }
        }
        /// <summary>
        /// Valor de venda do mês 1 (Mês atual)
        /// </summary>
        public decimal Mes1 { get; set; }
        /// <summary>
        /// Valor de venda do mês 2 (Mês 1)
        /// </summary>
        public decimal Mes2 { get; set; }
        /// <summary>
        /// Valor de venda do mês 3 (Mês 2)
        /// </summary>
        public decimal Mes3 { get; set; }
        /// <summary>
        /// Média de faturamento total dos últimos 3 meses
        /// </summary>
        public decimal MediaFaturamento { get; set; }
        /// <summary>
        /// Classe de peças RENNOTIA
        /// </summary>
        public char? ClassePecasRennotia { get; set; }
    }
}
