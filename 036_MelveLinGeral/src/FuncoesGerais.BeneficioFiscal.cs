/*
 * Looks up the fiscal benefit code (cBenef) for an NFe RBC item and returns an empty string
 * whenever any step finds nothing. It first requires the tax code's CST to be "51". It then reads
 * a start date from a parameter chosen by the dealer's NFe environment and stays inactive until
 * that date has passed. Only then does it use the customer's delivery UF and category to search
 * FAT_REF_CODIGO_FISCAL by tax code. If that finds nothing, it falls back to an NCM range search
 * in FAT_REF_NCM_COD_TRIB.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using System;
using System.Globalization;
using MelveLin.Geral.Modulos;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        public string RetornaCodBenefFiscalRBC(int pEmpresa, int pRevenda, int pCliente, int pCodTributacao, string pTipoTransacao, string pUF, string pNCM = "", Int32 pIndicadorPresenca = 0)
        {
            /* Esse método retorna o código Cbenef para NFe RBC - nota técnica 2019.001, caso não tenha, é retornado como vazio
             * Caso queira deixar de retornar, ou caso tenha retornado algo não desejado deixar a data de homologação e/ou produção como anterior a data de hoje no parâmetro:
             NT2019.001_HOM_CBENEFRBC ou NT2019.001_PROD_CBENEFRBC
             então relançar a operação para que esse método deixe de retornar conteúdo */
            String sLcCodBenefFiscalRBC = "";
            

            string sLcSql = @"select CODIGO_CST
                          from GER_CODIGO_TRIBUTACAO
                         where EMPRESA = :pEmpresa
                           and CODIGO_TRIBUTACAO = :pCodTributacao ";
            // Any CST other than "51" ends the lookup with an empty code, including a null result
            // when the tax code row is missing.
            if ((DbContext.ObterScalar<string>(sLcSql, new { pEmpresa, pCodTributacao }) != "51"))
            { return ""; }

            string sLcParametroData;
            Int32 iRevendaNfeAmbiente = new GerRevendaModulo().ObterNfeAmbiente(pEmpresa, pRevenda);
            // Environment 1 selects the production parameter; every other value selects the
            // homologation one.
            if (iRevendaNfeAmbiente == 1)
            {
                sLcParametroData = "NT2019.001_PROD_CBENEFRBC";
            }
            else
            {
                sLcParametroData = "NT2019.001_HOM_CBENEFRBC";
            }

            sLcSql = @" SELECT VALOR
                   FROM GER_PARAM_CORINGA
                   where PARAMETRO = :sLcNfeAmbiente ";

            var sLcData = DbContext.ObterScalar<string>(sLcSql, new { sLcNfeAmbiente = sLcParametroData });
            if (!string.IsNullOrWhiteSpace(sLcData))
            {
                // The value is read in Brazilian day/month order; text that cannot be parsed makes
                // DateTime.Parse throw instead of returning empty.
                DateTime dLcData = DateTime.Parse(sLcData, new CultureInfo("pt-BR"));
                // The comparison includes the time of day, so a date-only value takes effect just
                // after midnight at the start of the following day.
                if (DateTime.Now <= dLcData)
                {
                    return "";
                }
            }
            else
            {
                // A missing or blank parameter also keeps the lookup disabled.
                return "";
            }

            //Buscando a UF de entrega
            sLcSql = @" Select UF_ENTREGA UfEntrega, COALESCE(CATEGORIA, 0) CATEGORIA
                   from FAT_CLIENTE 
                  where CLIENTE = :pCliente ";
            UfCategoriaModel sLcUfCategoria = DbContext.Obter<UfCategoriaModel>(sLcSql, new { pCliente });
            

            Int32 iLcCategoria = 0;
            // sLcCodBenefFiscalRBC is still empty here, so the UF stays empty when the customer is
            // not found and reaches the NCM query that way.
            String sLcUFEntrega = sLcCodBenefFiscalRBC;
            //Caso encontre o cliente
            if (sLcUfCategoria != null)
            {
                // Presence indicators 0 and 1 always use the note's UF; other indicators prefer
                // the customer's delivery UF when it is filled.
                if ((pIndicadorPresenca == 1) || (pIndicadorPresenca == 0))
                {
                    sLcUFEntrega = pUF;
                }
                //Caso a UF de entrega do cliente seja em branco, faz uso da UF da NF
                else if (string.IsNullOrWhiteSpace(sLcUfCategoria.UfEntrega))
                {
                    sLcUFEntrega = pUF;
                }
                else
                {
                    sLcUFEntrega = sLcUfCategoria.UfEntrega;
                }
                // A null category becomes 0, matching the COALESCE in the query.
                iLcCategoria = sLcUfCategoria.Categoria.GetValueOrDefault();
                sLcSql = @"Select COD_BENEF_FISCAL_RBC
                     from FAT_REF_CODIGO_FISCAL
                    where EMPRESA = :pEmpresa
                      and REVENDA = :pRevenda
                      and CATEGORIA = :iLcCategoria
                      and CODIGO_TRIBUTACAO = :pCodTributacao
                      and TIPO_TRANSACAO = :pTipoTransacao
                      and UF = :sLcUFEntrega";
                var dadosCodTribFiscalRbc = DbContext.ObterScalar<string>(sLcSql, new { pEmpresa, pRevenda, iLcCategoria, pCodTributacao, pTipoTransacao, sLcUFEntrega }); ;

                if (!string.IsNullOrWhiteSpace(dadosCodTribFiscalRbc))
                    return  dadosCodTribFiscalRbc;
            }

            // Reached when the customer is missing or the first table has no code; in the first
            // case the search runs with an empty UF and category 0.
            if (!string.IsNullOrWhiteSpace(pNCM))
            {
                // Here the tax code is matched against COD_TRIBUTACAO_DEST, not CODIGO_TRIBUTACAO
                // as in the first table.
                sLcSql = @"SELECT COD_BENEF_FISCAL_RBC
                     FROM FAT_REF_NCM_COD_TRIB
                     WHERE EMPRESA = :pEmpresa
                      AND REVENDA = :pRevenda
                      AND :pNCM between NCM_INICIAL  AND NCM_FINAL
                      AND TIPO_TRANSACAO = :pTipoTransacao
                      AND UF = :sLcUFEntrega
                      AND CATEGORIA = :iLcCategoria
                      AND COD_TRIBUTACAO_DEST = :pCodTributacao";
                var dadosCodTribFiscalRbc = DbContext.ObterScalar<string>(sLcSql, new { pEmpresa, pRevenda, pNCM, pTipoTransacao, sLcUFEntrega, iLcCategoria, pCodTributacao });

                if (!string.IsNullOrWhiteSpace(dadosCodTribFiscalRbc))
                    return dadosCodTribFiscalRbc;
            }

            // Neither table produced a non-blank code.
            return "";
        }
    }
}
