/*
 * Records promotion price history and reads it back, with all SQL going through the DbContext
 * inherited from BaseModulo. AtualizaHistorico inserts one PEC_ITEM_PROMOCAO_HISTORICO row and
 * then writes a change-log entry through FuncoesGerais. CalculaPrecoCusto derives a unit cost from
 * a stock value and an accounting quantity. ListarHistoricoPromocao joins the history with
 * PEC_ITEM_ESTOQUE, PEC_ITEM_REVENDA and PEC_GRUPO, and picks the concatenation syntax for its
 * Locacao column by database type.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO;
using MelveLin.DTO.Models;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Pecas.Model
{
    public class PecItemPromocaoHistoricoModulo : BaseModulo
    {
        public void AtualizaHistorico(PecItemPromocaoHistoricoModel pecItemPromocaoHistorico)
        {
            // Each :Name placeholder matches a property name of PecItemPromocaoHistoricoModel,
            // which is passed whole as the parameter object.
            var sql = $@"INSERT INTO 
                                        PEC_ITEM_PROMOCAO_HISTORICO 
                                                (EMPRESA, 
                                                REVENDA, 
                                                PROMOCAO, 
                                                ITEM_ESTOQUE, 
                                                DTA_ALTERACAO, 
                                                PRECO_HISTORICO, 
                                                PRECO_ATUAL, 
                                                PRECO_CUSTO, 
                                                NOME_USUARIO, 
                                                TIPO_HISTORICO) 
                                                VALUES (
                                                :Empresa,
                                                :Revenda,
                                                :Promocao,
                                                :ItemEstoque,
                                                :DtaAlteracao,
                                                :PrecoHistorico,
                                                :PrecoAtual,
                                                :PrecoCusto,
                                                :NomeUsuario,
                                                :TipoHistorico)";
            // The insert runs before the log call, so if Execute throws, no log entry is written.
            DbContext.Execute(sql, pecItemPromocaoHistorico);

            // TipoHistorico goes to the log as text via ToString, and the record key is built from
            // Empresa, Revenda, Promocao and ItemEstoque.
            new FuncoesGerais().GravaLogAlteracao(pecItemPromocaoHistorico.Empresa, pecItemPromocaoHistorico.Revenda,
                                                    pecItemPromocaoHistorico.TipoHistorico.ToString(), "PEC_ITEM_PROMOCAO",
                                                    $@"{pecItemPromocaoHistorico.Empresa}-{pecItemPromocaoHistorico.Revenda}-
                                                     {pecItemPromocaoHistorico.Promocao}-{pecItemPromocaoHistorico.ItemEstoque}",
                                                    pecItemPromocaoHistorico, pecItemPromocaoHistorico);
        }
       
        /// <summary>
        ///Calculo do preco de custo (valor em estoque / quantidade contabil)
        /// </summary>
        public decimal CalculaPrecoCusto(decimal? valorEstoque, double? qtdContabil)
        {
            // Both operands are decimal before dividing, and Math.Round to two places uses
            // banker's rounding: 100 / 3 = 33.333… gives 33.33, and a quotient of 0.125 gives
            // 0.12.
            try
            {
                return Math.Round((Convert.ToDecimal(valorEstoque.Value / Convert.ToDecimal(qtdContabil.Value))), 2);
            }
            catch
            {
                // A null valorEstoque or qtdContabil throws on .Value, a zero quantity throws
                // DivideByZeroException, and a NaN or huge quantity fails to convert; every such
                // case lands here and yields 0.
                return 0;
            }
        }

        public List<PecItemPromocaoHistoricoModel> ListarHistoricoPromocao(int empresa, int revenda, int promocao)
        {
            var concatNvl = string.Empty;

            // SQL Server gets CONCAT and every other database gets the || operator; either way
            // zone A, rua 01, estante 3, prateleira B and numero 12 become "A.01.3.B.12".
            if (DbContext.IsSqlServer())
            {
                concatNvl = @" CONCAT(PIR.LOCACAO_ZONA, '.', PIR.LOCACAO_RUA, '.', 
                                    PIR.LOCACAO_ESTANTE, '.',PIR.LOCACAO_PRATELEIRA, '.', 
                                    PIR.LOCACAO_NUMERO) AS Locacao";
            } else
            {
                concatNvl = @" (PIR.LOCACAO_ZONA || '.' || PIR.LOCACAO_RUA || '.' ||
                              PIR.LOCACAO_ESTANTE || '.' || PIR.LOCACAO_PRATELEIRA || '.' || 
                              PIR.LOCACAO_NUMERO) AS Locacao";
            }

            // Inner joins drop any history row whose item, PEC_ITEM_REVENDA row or PEC_GRUPO row
            // is missing, with PEC_GRUPO matched on the item's MARCA and GRUPO; rows come back
            // oldest DTA_ALTERACAO first.
            var sql = $@"SELECT PIH.EMPRESA AS Empresa, 
                                        PIH.REVENDA AS Revenda, 
                                        PIH.PROMOCAO AS Promocao, 
                                        PIH.DTA_ALTERACAO AS DtaAlteracao, 
                                        PIH.PRECO_HISTORICO AS PrecoHistorico, 
                                        PIH.PRECO_ATUAL AS PrecoAtual, 
                                        PIH.PRECO_CUSTO AS PrecoCusto, 
                                        PIH.NOME_USUARIO AS NomeUsuario, 
                                        PIH.TIPO_HISTORICO AS TipoHistorico, 
                                        PIH.ITEM_ESTOQUE AS ItemEstoque, 
                                        PIE.ITEM_ESTOQUE_PUB AS ItemEstoquePub, 
                                        PIE.PRECO_PUBLICO_ATUAL AS PrecoPublicoAtual,                                        
                                        PIE.DES_ITEM_ESTOQUE AS DescricaoItem, 
                                        PIG.DES_GRUPO AS DesGrupo,
                                        {concatNvl} 
                                   FROM PEC_ITEM_PROMOCAO_HISTORICO PIH 
                                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIH.EMPRESA 
                                                                       AND PIE.ITEM_ESTOQUE = PIH.ITEM_ESTOQUE) 
                                        INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIH.EMPRESA 
                                                                       AND PIR.REVENDA = PIH.REVENDA  
                                                                       AND PIR.ITEM_ESTOQUE = PIH.ITEM_ESTOQUE) 
                                        INNER JOIN PEC_GRUPO PIG ON (PIG.MARCA = PIE.MARCA AND PIG.GRUPO = PIE.GRUPO) 
                                  WHERE PIH.EMPRESA = :empresa 
                                    AND PIH.REVENDA = :revenda 
                                    AND PIH.PROMOCAO = :promocao 
                                  ORDER BY PIH.DTA_ALTERACAO";

            // The anonymous object's property names match the :empresa, :revenda and :promocao
            // placeholders.
            return DbContext.ObterLista<PecItemPromocaoHistoricoModel>(sql, new { empresa, revenda, promocao });
        }
    }
}
