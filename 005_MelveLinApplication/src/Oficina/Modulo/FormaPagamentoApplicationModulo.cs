using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using System.Data.Common;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Carries the payment terms chosen at the service desk (OFI_FORMA_PAGAMENTO) over to the order opened for the
    /// contact (OFI_FORMA_PAGAMENTO_OS).
    /// </summary>
    public class FormaPagamentoApplicationModulo : BaseModulo
    {
        public FormaPagamentoApplicationModulo() : base()
        {
        }

        public FormaPagamentoApplicationModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Copies the contact's payment terms of the invoice of the service type (counter 2 for deductible "F",
        /// 1 otherwise) to the order, under that service type; a term with no origin goes with origin 'G'.
        /// cliente is the order's customer, the one the terms were chosen for.
        /// </summary>
        public void ConverteFormaPagamentoParaOS(DadosIdentificacaoAtendimentoModel dadosIdentificacao, int nroOs, int cliente, char tipoServicoOs, DbTransaction transaction = null)
        {
            var ofiFormaPagamentoModulo = new OfiFormaPagamentoModulo(DbContext);
            var ofiFormaPagamentoOsModulo = new OfiFormaPagamentoOsModulo(DbContext);
            var tipoServico = tipoServicoOs.ToString();

            var formasPagamento = ofiFormaPagamentoModulo.ObterListaOfiFormaPagamento(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, dadosIdentificacao.Contato,
                                                                                     OfiFormaPagamentoModulo.ContadorPorTipoServico(tipoServico), transaction);

            foreach (var forma in formasPagamento)
            {
                var formaOs = new OfiFormaPagamentoOsModel
                {
                    Empresa = forma.Empresa,
                    Revenda = forma.Revenda,
                    NroOs = nroOs,
                    TipoServicoOs = tipoServico,
                    Origem = forma.Origem ?? 'G',
                    Condicao = forma.Condicao,
                    NroDias = forma.NroDias,
                    Valor = forma.Valor,
                    Percentual = forma.Percentual,
                    Titulo = forma.Titulo,
                    Duplicata = forma.Duplicata,
                    ClienteTitulo = forma.ClienteTitulo,
                    RevendaTitulo = forma.RevendaTitulo,
                    NroPac = forma.NroPac,
                    OrcamentoAprovado = forma.OrcamentoAprovado,
                    ValTaxaAdicional = forma.ValTaxaAdicional,
                    ValBasePiscofinsSt = forma.ValBasePiscofinsSt,
                    ValPisSt = forma.ValPisSt,
                    ValCofinsSt = forma.ValCofinsSt,
                    ValBaseCsll = forma.ValBaseCsll,
                    ValCsll = forma.ValCsll,
                    ValPecas = forma.ValPecas,
                    ValServicos = forma.ValServicos
                };

                ofiFormaPagamentoOsModulo.CriaRegistroOfiFormaPagamentoOs(formaOs, transaction);
            }
        }
    }
}
