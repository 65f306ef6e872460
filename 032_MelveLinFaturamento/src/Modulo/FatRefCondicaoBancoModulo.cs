/*
 * Reads and rewrites the links between a payment condition and its banks in
 * FAT_REF_CONDICAO_BANCO, and picks a default bank for a condition. Listing joins each link to
 * FIN_BANCO for bank and branch details. Saving replaces every link of the condition in one pass.
 * The default lookup falls back to FIN_BANCO when the condition has no link.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Modulo
{
    public class FatRefCondicaoBancoModulo : BaseModulo
    {        
        /// <summary>
        /// Only links whose empresa, revenda and banco all match a FIN_BANCO row come back, because
        /// the join is inner; a link with no bank row is dropped.
        /// </summary>
        public List<ObterListaBancosByCondicaoRS> ObterListaBancosByCondicao(int empresa, int condicao)
        {
            string mSQLCommand = @"SELECT FB.REVENDA Revenda, 
                                        FB.BANCO Banco, 
                                        FB.NRO_BANCO NroBanco, 
                                        FB.AGENCIA Agencia, 
                                        FB.DES_BANCO DesBanco, 
                                        FB.DES_AGENCIA DesAgencia
                                            FROM FAT_REF_CONDICAO_BANCO FRCB
                                        JOIN FIN_BANCO FB ON FRCB.EMPRESA = FB.EMPRESA 
                                                        AND FRCB.REVENDA = FB.REVENDA 
                                                        AND FRCB.BANCO = FB.BANCO 
                                        WHERE FRCB.EMPRESA = :empresa 
                                            AND FRCB.CONDICAO =  :condicao";
            return DbContext.ObterLista<ObterListaBancosByCondicaoRS>(mSQLCommand, new
            {
                empresa = empresa,
                condicao = condicao,
            });
        }

        /// <summary>
        /// All links for Empresa and Condicao are deleted before any insert, so the call replaces
        /// the set instead of adding to it. A blank ListaBancos leaves the condition with no banks.
        /// </summary>
        public void SalvarCondicaoPagamentoBancos(InserirBancoCondicoesPagamentoRS request)
        {
            string delete = @"DELETE FROM FAT_REF_CONDICAO_BANCO
                                        WHERE EMPRESA = :Empresa 
                                              AND CONDICAO = :Condicao";
            DbContext.Execute(delete, request);

            if (!string.IsNullOrWhiteSpace(request.ListaBancos))
            {
                // ListaBancos is comma-separated entries of "revenda;banco". For example,
                // "1;10,2;20" inserts (revenda 1, banco 10) and (revenda 2, banco 20). Each entry
                // must carry both parts, because t[1] is read without a check.
                string[] Bancos = request.ListaBancos.Split(',');
                for (int i = 0; i < Bancos.Length; i++)
                {
                    string[] t = Bancos[i].Split(';');

                    string Insert = @"INSERT INTO FAT_REF_CONDICAO_BANCO (EMPRESA,REVENDA,CONDICAO,BANCO) VALUES(:Empresa, :Revenda, :Condicao, :Banco)";
                    DbContext.Execute(Insert, new
                    {
                        Empresa = request.Empresa,
                        Revenda = t[0],
                        Condicao = request.Condicao,
                        Banco = t[1]
                    });
                }
            }
        }

        public int AchaBancoPadrao(int empresa, int revenda, int condicao)
        {
            // The linked bank for empresa, revenda and condicao is used when the nullable scalar
            // is non-null. Otherwise the second query returns a BANCO from FIN_BANCO for the
            // empresa alone, with no revenda or ordering filter.
            int banco = DbContext.ObterScalar<int?>
                (@"SELECT BANCO FROM FAT_REF_CONDICAO_BANCO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONDICAO = :condicao",
                new { empresa = empresa, revenda = revenda, condicao = condicao })
                ?? DbContext.ObterScalar<int>
                (@"select BANCO from FIN_BANCO where EMPRESA = :empresa ", new { empresa = empresa });

            return banco;
        }
    }
}
