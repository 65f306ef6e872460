/*
 * Lists the payment records of a contact's most recent vehicle proposal within one company and
 * branch. The constructor stores the company and branch. ObterPorContato fills the SQL template
 * with those values and the contact id, then hands the text to the shared Conexao instance, which
 * returns the rows as ListaPagamentoModel items.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class ListaVeiPagamentoModulo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public int Contato { get; set; }

        #region _ CONSTRUTOR _
        /// <summary>
        /// Sets four of the five properties; Contato keeps its default of zero, and the query takes
        /// the contact as an argument instead.
        /// </summary>
        public ListaVeiPagamentoModulo(int Empresa, int Revenda, int Proposta, int Negociacao)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.Proposta = Proposta;
            this.Negociacao = Negociacao;
        }
        #endregion

        #region _ OBTER _

        /// <summary>
        /// Placeholders {0}, {1} and {2} receive Empresa, Revenda and the contact. The subquery
        /// picks the highest proposal number for that contact that is not in situation '8'. For
        /// example, if the contact has proposals 10 and 14, then 14 is used. coalesce makes a
        /// proposal with no NEGOCIACAO_FINAL match negotiation 1. If the contact has no proposal,
        /// max yields null, no proposal matches, and the result is empty. The left join keeps
        /// payments that have no matching title, with DtaPagamento null. It skips title rows whose
        /// transaction type is EN or EL, or whose LCTO_ESTORNO is 1 or more. If several title rows
        /// match one payment, that payment appears once per matching row.
        /// </summary>
        private const string SQL_OBTER_POR_CONTATO = @" select VPG.EMPRESA as Empresa,
                                                       VPG.REVENDA as Revenda,
                                                       VPG.PROPOSTA as Proposta,
                                                       VPG.NEGOCIACAO as Negociacao,
                                                       VPG.NUMERO_PAGAMENTO as NumeroPagamento,
                                                       VPG.DTA_APR_FINANCEIRO as DtaAprFinanceiro,
                                                       VPG.SITUACAO as Situacao,
                                                       VPG.VAL_PAGAMENTO as ValPagamento,
                                                       FCP.DES_CONDICAO as DesCondicao,
                                                       FTP.DTA_PAGAMENTO DtaPagamento
                                                  from VEI_PAGAMENTO VPG
                                                 inner join FAT_CONDICAO_PAGAMENTO FCP on (FCP.EMPRESA = VPG.EMPRESA and FCP.CONDICAO = VPG.CONDICAO)
                                                 inner join VEI_NEGOCIACAO VN on (VN.EMPRESA = VPG.EMPRESA and VN.REVENDA = VPG.REVENDA and VN.PROPOSTA = VPG.PROPOSTA and VN.NEGOCIACAO = VPG.NEGOCIACAO)
                                                 inner join VEI_PROPOSTA VP on (VP.EMPRESA = VN.EMPRESA
                                                                            and VP.REVENDA = VN.REVENDA
                                                                            and VP.PROPOSTA = VN.PROPOSTA
                                                                            and coalesce(VP.NEGOCIACAO_FINAL, 1) = VN.NEGOCIACAO
                                                                            and VP.EMPRESA = {0}
                                                                            and VP.REVENDA = {1}
                                                                            and VP.PROPOSTA = (select max(VP2.PROPOSTA)
                                                                                                 from VEI_PROPOSTA VP2
                                                                                                where VP2.EMPRESA = {0}
                                                                                                  and VP2.REVENDA = {1}
                                                                                                  and VP2.CONTATO = {2}
                                                                                                  and VP2.SITUACAO <> '8'))
                                                  left join FIN_TITULO_PAGAMENTO FTP on (FTP.EMPRESA = VPG.EMPRESA
                                                                                    and  FTP.REVENDA = VPG.REVENDA_TITULO
                                                                                    and  FTP.TITULO = VPG.TITULO
                                                                                    and  FTP.DUPLICATA = VPG.DUPLICATA
                                                                                    and  FTP.CLIENTE = VPG.CLIENTE
                                                                                    and  FTP.TIPO = VPG.TIPO
                                                                                    and  (FTP.TIPO_TRANSACAO not in ('EN', 'EL') or FTP.TIPO_TRANSACAO is null)
                                                                                    and  (FTP.LCTO_ESTORNO < 1 or FTP.LCTO_ESTORNO is null)) ";

        /// <summary>
        /// Returns the list exactly as ObterLista produces it; the Proposta and Negociacao
        /// properties play no part in the filter.
        /// </summary>
        public List<ListaPagamentoModel> ObterPorContato(long Contato)
        {
            // string.Format writes the numeric values straight into the SQL text, so the contact
            // id becomes a literal in the statement.
            return Conexao.GetInstance().ObterLista<ListaPagamentoModel>(string.Format(SQL_OBTER_POR_CONTATO, this.Empresa, this.Revenda, Contato), false);
        }
        #endregion
    }
}
