/*
 * Updates the PIS and COFINS values and their bases on a single FAT_MOVIMENTO_SERVICO line. The
 * line is matched by the invoice key plus ORDEM, and the model's properties supply all parameters
 * by name.
 */
using System.Data.Common;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo {
	public class FatMovimentoServicoModulo : BaseModulo
	{
		public void AtualizaImpostoServico(AtualizaImpostoServicoModel model)
		{
			string sql = @"update FAT_MOVIMENTO_SERVICO 
                           set VAL_PIS = :ValPis,
                               VAL_COFINS = :ValCofins,
                               BasePis = :BasePis,
                               BaseCofins = :BaseCofins
                           where EMPRESA = :Empresa
                           AND   REVENDA = :Revenda
                           AND   TIPO_TRANSACAO = :TipoTransacao
                           AND   NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                           AND   SERIE_NOTA_FISCAL = :SerieNotaFiscal
                           AND   CONTADOR = :Contador
                           AND   ORDEM = :Ordem ";
            // The affected-row count is discarded, so a key that matches no line finishes without
            // any signal to the caller.
            DbContext.Execute(sql, model);
		}
        public FatMovimentoServicoModulo()
        {
            
        }
    }
}
