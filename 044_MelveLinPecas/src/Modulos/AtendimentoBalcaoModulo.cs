using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Data.SqlClient;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Pecas.Modulos
{
    public partial class AtendimentoBalcaoModulo : BaseModulo, IAtendimentoBalcaoModulo
    {
        public InformacoesPagamentoPecPecaBalcaoModel ListaPagamentos(DadosIdentificacaoAtendimentoModel atendimento)
        {
            PecConsultaAtendimentoBalcaoModulo pecConsultaAtendimentoBalcaoModulo = new PecConsultaAtendimentoBalcaoModulo();
            // The term list and the total come from separate queries, so the total is computed
            // independently rather than summed from ListaPagamentos.
            return new InformacoesPagamentoPecPecaBalcaoModel
            {
                ListaPagamentos = pecConsultaAtendimentoBalcaoModulo.GetCondicoesDePagamentoAtendimentoBalcao(atendimento.Empresa, atendimento.Revenda, atendimento.Contato),
                ValorTotal = TotalPagamentos(atendimento)
            };
        }

        private decimal TotalPagamentos(DadosIdentificacaoAtendimentoModel atendimento)
        {
            // Only rows with ORIGEM 'P' are summed, so the total covers parts payments for this
            // company, dealer and contact and excludes other origins in the same table.
            string selectListaPagamentos = $@"SELECT SUM(VALOR) FROM OFI_FORMA_PAGAMENTO
                            WHERE EMPRESA = {atendimento.Empresa}
                                AND REVENDA = {atendimento.Revenda}
                                AND CONTATO = {atendimento.Contato}
                                AND ORIGEM = 'P' ";
            // SUM over no matching rows yields NULL rather than zero, so the nullable read with ??
            // 0 makes a service with no recorded payments total 0.
            return Conexao.GetInstance().GetScalar<decimal?>(selectListaPagamentos, typeof(decimal)) ?? 0;
        }
    }
}
