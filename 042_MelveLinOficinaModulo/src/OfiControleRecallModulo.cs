/*
 * Records recall quantity movements per chassis in OFI_CONTROLE_RECALL as signed rows: entries are
 * stored positive and exits negative, so the sum of QTD for a chassis and stock item is its
 * current balance. RegistraHistoricoControleRecall checks that balance before an exit and builds
 * the row, and CriaRegistroOfiControleRecall inserts it.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;

namespace MelveLin.Oficina.Modulo
{
    public class OfiControleRecallModulo : BaseModulo
    {
        public bool RegistraHistoricoControleRecall(int empresa, int revenda, long contato, int itemEstoque, double qtd, string chassi, string fop = "E")
        {
            try
            {
                if (string.IsNullOrEmpty(chassi))
                    return false;

                // Only fop "S" takes this path; any other value inserts qtd as given. The balance
                // is summed over every contato for the same empresa, revenda, item and chassis.
                // Example: rows 5 and -2 give 3, so an exit of 4 returns false and an exit of 2
                // stores -2. With no rows, the null sum counts as 0.
                if (fop == "S")
                {
                    string sql = @"SELECT SUM (QTD) 
                    FROM OFI_CONTROLE_RECALL WHERE 
                    EMPRESA = :empresa AND 
                    REVENDA = :revenda AND 
                    ITEM_ESTOQUE = :itemEstoque AND 
                    CHASSI = :chassi ";

                    double? qtdAtual = DbContext.ExecuteScalar<double?>(sql, new { empresa = empresa, revenda = revenda, itemEstoque = itemEstoque, chassi = chassi }, null, null, null, false);

                    if (qtdAtual.GetValueOrDefault(0) < qtd)
                        return false;

                    qtd *= -1;
                }

                OfiControleRecallModel registro = new OfiControleRecallModel();
                registro.Empresa = empresa;
                registro.Revenda = revenda;
                registro.Contato = contato;
                registro.Chassi = chassi;
                registro.ItemEstoque = itemEstoque;
                registro.Qtd = qtd;
                registro.DtaHrEvento = DateTime.Now;

                // A BeltaroException from here for zero inserted rows is caught below and turned
                // into false, like any other error.
                CriaRegistroOfiControleRecall(registro);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public string CriaRegistroOfiControleRecall(OfiControleRecallModel registro, System.Data.IDbTransaction transaction = null)
		{
			string sql = @"INSERT INTO OFI_CONTROLE_RECALL (
					EMPRESA,
					REVENDA,
					CONTATO,
					CHASSI,
					ITEM_ESTOQUE,
					QTD,
					DTA_HR_EVENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:Contato,
					:Chassi,
					:ItemEstoque,
					:Qtd,
					:DtaHrEvento)";
			
			if(DbContext.Execute(sql, registro, transaction, true, false) > 0)
			{
				return "Registro gravado com sucesso";
			}
			
			throw new BeltaroException("Nenhum registro foi gravado");
			
		}
    }
}
