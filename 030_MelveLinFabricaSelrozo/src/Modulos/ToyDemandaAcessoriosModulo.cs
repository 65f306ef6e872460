/*
 * Builds and reads a weekly accessory-demand snapshot keyed by Empresa, Revenda, stock item,
 * vehicle family and week. GravaDemandaAcessorios first runs three read queries: parts movement
 * per item and family, vehicle sales per family over a date window, and the current order queue
 * per family. Then, inside one transaction, it deletes that week's rows and inserts one row per
 * item and family pair. CalculaMipAcessorios later reads one stored row back and turns it into
 * rate, forecast and MIP figures using percentages supplied by the caller. The row-level select,
 * insert and delete methods take an optional transaction so they can join the one opened by the
 * writer.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Every query here uses named :parameters bound from the model or from anonymous objects, so
    /// the interpolated strings only splice in fixed SQL text, never values.
    /// </summary>
    public class ToyDemandaAcessoriosModulo : BaseModulo
    {
        /// <summary>
        /// Passes null for the context to the same base constructor that the other overload uses.
        /// </summary>
        public ToyDemandaAcessoriosModulo() : this(null) { }

        public ToyDemandaAcessoriosModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The snapshot is stored under periodoSemanas.semanaFim only; semanaIni, dataIni and
        /// dataFim serve solely as bounds for the source queries.
        /// </summary>
        public void GravaDemandaAcessorios(int empresa, int revenda, PeriodoSemanas periodoSemanas)
        {
            // All three source lists are read before the transaction is opened and without a
            // transaction argument, so a failure here leaves nothing to roll back.
            List<GestaoAcessoriosFamiliaResult> lstDemandaPorFamiliaSeisMeses = BuscaVendasSeisMesesVeiculosPorFamilia(empresa, revenda, periodoSemanas);
            List<GestaoAcessoriosFamiliaResult> lstFilaEspera = BuscaFilaEsperaPorFamilia(empresa, revenda);
            List<GestaoAcessoriosMovimentoItensResult> lstMovimentoItensSeisMeses = BuscaMovimentoItensSeisMeses(empresa, revenda, periodoSemanas);
            // The delete and every insert share this transaction, so the week's snapshot is
            // replaced as a whole or not at all.
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                // Removes every row for this Empresa, Revenda and week regardless of item or
                // family, so running again for the same week replaces the data instead of adding
                // duplicates.
                ExcluiRegistroToyDemandaAcessorios(empresa, revenda, periodoSemanas.semanaFim, transaction);

                // One row is written per entry of the movement list, i.e. per item and family
                // pair; families that appear only in the sales or queue lists get no row.
                foreach (var item in lstMovimentoItensSeisMeses)
                {
                    ToyDemandaAcessoriosModel toyDemandaAcessoriosModel = new ToyDemandaAcessoriosModel();
                    toyDemandaAcessoriosModel.Empresa = empresa;
                    toyDemandaAcessoriosModel.Revenda = revenda;
                    toyDemandaAcessoriosModel.ItemEstoque = item.ItemEstoque;
                    toyDemandaAcessoriosModel.Familia = item.Familia;
                    toyDemandaAcessoriosModel.AnoSemana = periodoSemanas.semanaFim;
                    // The movement query repeats an item's total demand on each of its family
                    // rows, so dividing by the number of rows for that item spreads it evenly. For
                    // example, demand 30 on three family rows stores 10 on each. The count
                    // includes the current item, so it is at least 1.
                    toyDemandaAcessoriosModel.DemandaSeisMesesPecas = ((decimal)item.QtdeDemanda6Meses / (decimal)lstMovimentoItensSeisMeses.Count(x => x.ItemEstoque == item.ItemEstoque));
                    // A family missing from the sales list stores 0, which later keeps the
                    // installation rate at 0 in CalculaMipAcessorios.
                    toyDemandaAcessoriosModel.DemandaSeisMesesVeiculos = lstDemandaPorFamiliaSeisMeses.FirstOrDefault(x => x.Familia == item.Familia)?.Quantidade ?? 0;
                    // The queue count per family is stored as next month's vehicle forecast; a
                    // family with no queued orders stores 0, which makes the forecast demand
                    // derived from this row 0 too.
                    toyDemandaAcessoriosModel.PrevisaoProximoMesVeiculos = lstFilaEspera.FirstOrDefault(x => x.Familia == item.Familia)?.Quantidade ?? 0;

                    CriaRegistroToyDemandaAcessorios(toyDemandaAcessoriosModel, transaction);
                }

                DbContext.FazCommit(transaction);
            }
            catch (Exception)
            {
                // Rolls back on any failure, including the BeltaroException raised by the delete,
                // before rethrowing.
                DbContext.FazRollback(transaction);

                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// This reads the stored weekly row for one item, family and week and derives the
        /// installation rate, revised rate, forecast and MIP from it. It writes nothing back.
        /// Without a family (-1) the row is looked up by item and week only.
        /// </summary>
        public GestaoAcessoriosMipResult CalculaMipAcessorios(int empresa, int revenda, int itemEstoque, int anoSemana, decimal percDesafio, decimal indice, int familia = -1)
        {
            GestaoAcessoriosMipResult retorno = new GestaoAcessoriosMipResult();
            ToyDemandaAcessoriosModel registro = ObterRegistroToyDemandaAcessorios(new ToyDemandaAcessoriosBaseModel() { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque, Familia = familia, AnoSemana = anoSemana });

            // When no row is found, the result comes back with every figure at 0 instead of null,
            // so callers can read its properties without a null check.
            if (registro != null)
            {
                retorno.TaxaInstalacao = 0;

                // Both values must be positive. This avoids dividing by zero vehicles, and the
                // rate stays 0 for zero or negative values. Example: 15 pieces over 60 vehicles
                // gives 15 / 60 × 100 = 25.00, rounded to two places.
                if (registro.DemandaSeisMesesPecas > 0 && registro.DemandaSeisMesesVeiculos > 0)
                    retorno.TaxaInstalacao = Math.Round((registro.DemandaSeisMesesPecas / registro.DemandaSeisMesesVeiculos) * 100, 2);

                // percDesafio is added in percentage points, even when the rate is 0. Example:
                // 25.00 + 5 = 30.00.
                retorno.TaxaRevisada = retorno.TaxaInstalacao + percDesafio;
                // The revised rate is applied as a fraction to the queued vehicles and is not
                // rounded. Example: 40 × (30.00 / 100) = 12.
                retorno.DemandaPrevista = (registro.PrevisaoProximoMesVeiculos * (retorno.TaxaRevisada / 100));

                decimal valorMipCalculado = (retorno.DemandaPrevista * indice);

                // With indice 1.5 the MIP is 12 × 1.5 = 18. An indice of 0 makes the product 0, so
                // the MIP falls back to the forecast itself (12). A zero forecast gives 0 either
                // way.
                retorno.Mip = (valorMipCalculado == 0 ? retorno.DemandaPrevista : valorMipCalculado);
                retorno.DemandaSeisMesesPecas = registro.DemandaSeisMesesPecas;
            }
            else
            {
                retorno.TaxaInstalacao = 0;
                retorno.TaxaRevisada = 0;
                retorno.DemandaPrevista = 0;
                retorno.Mip = 0;
                retorno.DemandaSeisMesesPecas = 0;
            }

            return retorno;
        }

        #region Operações - ToyDemandaAcessorios

        /// <summary>Método que retorna os dados de um registro na tabela ToyDemandaAcessorios</summary>
        public ToyDemandaAcessoriosModel ObterRegistroToyDemandaAcessorios(ToyDemandaAcessoriosBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string complementoWhere = "";
            // Any negative Familia drops the family filter, and the :Familia placeholder then does
            // not appear in the SQL. With the filter off, the lookup uses only item and week, and
            // more than one family row may match.
            if (identificadorRegistro.Familia >= 0)
            {
                complementoWhere = "AND FAMILIA = :Familia";
            }

            // Each column alias matches a ToyDemandaAcessoriosModel property name, so the selected
            // values map straight onto the returned model.
            string queryObter =
                    $@"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               ITEM_ESTOQUE ItemEstoque,
                               FAMILIA Familia,
                               ANO_SEMANA AnoSemana,
                               DEMANDA_SEIS_MESES_PECAS DemandaSeisMesesPecas,
                               DEMANDA_SEIS_MESES_VEICULOS DemandaSeisMesesVeiculos,
                               PREVISAO_PROXIMO_MES_VEICULOS PrevisaoProximoMesVeiculos
                          FROM TOY_DEMANDA_ACESSORIOS 
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND ITEM_ESTOQUE = :ItemEstoque
                           {complementoWhere}
                           AND ANO_SEMANA = :AnoSemana";

            // The identifier object itself supplies the parameter values; CalculaMipAcessorios
            // checks the result for null to detect a missing row.
            return DbContext.Obter<ToyDemandaAcessoriosModel>(queryObter, identificadorRegistro, transaction);
        }

        /// <summary>Método que grava um registro na tabela ToyDemandaAcessorios</summary>
        public string CriaRegistroToyDemandaAcessorios(ToyDemandaAcessoriosModel registro, IDbTransaction transaction = null)
        {
            // Values come from the model's properties by name. The table's row for an Empresa,
            // Revenda and week is only cleared by ExcluiRegistroToyDemandaAcessorios, which must
            // run first to avoid duplicate item and family rows.
            string queryGravaRegistroPedidoItem =
                    @"INSERT INTO TOY_DEMANDA_ACESSORIOS (EMPRESA,
                                                            REVENDA,
                                                            ITEM_ESTOQUE,
                                                            FAMILIA,
                                                            ANO_SEMANA,
                                                            DEMANDA_SEIS_MESES_PECAS,
                                                            DEMANDA_SEIS_MESES_VEICULOS,
                                                            PREVISAO_PROXIMO_MES_VEICULOS)
                                                    VALUES (:Empresa,
                                                            :Revenda,
                                                            :ItemEstoque,
                                                            :Familia,
                                                            :AnoSemana,
                                                            :DemandaSeisMesesPecas,
                                                            :DemandaSeisMesesVeiculos,
                                                            :PrevisaoProximoMesVeiculos)";

            // The text returned below only reports whether a row was affected;
            // GravaDemandaAcessorios ignores it.
            int retorno = DbContext.Execute(queryGravaRegistroPedidoItem, registro, transaction);

            if (retorno > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>Excluir Registro gravado na tabela ToyDemandaAcessorios</summary>
        public string ExcluiRegistroToyDemandaAcessorios(int Empresa, int Revenda, int AnoSemana, IDbTransaction transaction = null)
        {
            // The delete has no item or family filter, so every row of the week for this Empresa
            // and Revenda is removed.
            string queryDeleteToyDemandaAcessorios =
                    @"DELETE FROM TOY_DEMANDA_ACESSORIOS
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND ANO_SEMANA = :AnoSemana";

            try
            {
                // The capitalized argument names become the anonymous object's property names,
                // matching :Empresa, :Revenda and :AnoSemana.
                var ret = DbContext.Execute(queryDeleteToyDemandaAcessorios, new { Empresa, Revenda, AnoSemana }, transaction);
                if (ret > 0)
                    return (ret) + " registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as BeltaroException with code 412, and the full text of
                // the original exception is appended to the message.
                throw new BeltaroException("Erro ao excluir registro na tabela 'TOY_DEMANDA_ACESSORIOS'." + ex.ToString(), null, 412);
            }
        }
        #endregion

        /// <summary>
        /// Counts queued orders per vehicle-model family for the Empresa and for the Revenda of the
        /// proposal. Only orders whose proposal has FIRM_ORDER 'S' are counted, and there is no
        /// date filter, so the count reflects the tables at run time.
        /// </summary>
        private List<GestaoAcessoriosFamiliaResult> BuscaFilaEsperaPorFamilia(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // An order counts when any of three branches holds. The first is SITUACAO 0 or 1 with
            // either no chassis but a factory order number, or a chassis not yet present in
            // VEI_VEICULO. The second is SITUACAO 0, 1, 4 or 8 with a chassis. The third is
            // TIPO_PEDIDO 'F' with SITUACAO outside 1, 4 and 9 and neither a factory order nor a
            // chassis. The LEFT JOIN to VEI_VEICULO removes no orders.
            string queryRetornaTotalFilaEsperaPorVeiculo =
                $@"SELECT VM.FAMILIA,
                                COUNT(1) AS QUANTIDADE
                           FROM VEI_PEDIDO VP
                          INNER JOIN VEI_PROPOSTA PRO ON (VP.EMPRESA = PRO.EMPRESA
                                                      AND VP.PEDIDO = PRO.PEDIDO
                                                      AND PRO.FIRM_ORDER = 'S')
                           LEFT JOIN VEI_VEICULO VV ON (VV.EMPRESA = PRO.EMPRESA
                                                    AND VV.VEICULO = PRO.VEICULO
                                                    AND VV.SITUACAO <> 'VE')
                          INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = VP.EMPRESA
                                                   AND VM.MODELO = VP.MODELO)
                          WHERE   VP.EMPRESA = :empresa
                            AND   PRO.REVENDA = :revenda
                            AND ((VP.SITUACAO IN (0,1)
                            AND ((VP.CHASSI IS NULL
                            AND   VP.PEDIDO_FABRICA IS NOT NULL)
                             OR  (VP.CHASSI IS NOT NULL
                            AND NOT EXISTS(SELECT 1
                                             FROM VEI_VEICULO VEI
                                            WHERE VEI.EMPRESA = PRO.EMPRESA
                                              AND VEI.CHASSI = VP.CHASSI))))
                             OR  (VP.SITUACAO IN (0, 1, 4, 8)
                            AND   VP.CHASSI IS NOT NULL)
                             OR  (VP.TIPO_PEDIDO = 'F'
                            AND  (VP.SITUACAO NOT IN(1,4,9)
                            AND   VP.PEDIDO_FABRICA IS NULL
                            AND   VP.CHASSI IS NULL)))
                          GROUP BY VM.FAMILIA";
            // :empresa and :revenda are bound from the anonymous object; the result carries the
            // FAMILIA and QUANTIDADE columns that GravaDemandaAcessorios matches by family.
            return DbContext.ObterLista<GestaoAcessoriosFamiliaResult>(queryRetornaTotalFilaEsperaPorVeiculo, new { empresa, revenda }, transaction, buffered: true);
        }

        /// <summary>Retorna vendas de últimos 6 meses de veículos agrupado por família</summary>
        private List<GestaoAcessoriosFamiliaResult> BuscaVendasSeisMesesVeiculosPorFamilia(int empresa, int revenda, PeriodoSemanas periodoSemanas, IDbTransaction transaction = null)
        {
            // Counts new vehicles (NOVO_USADO 'N') per family from two sources stacked with UNION
            // ALL, so both sides' rows add into one count. The first side takes invoices with
            // STATUS 'F' whose transaction is TIPO 'S' with subtype N or I, or TIPO 'E' with
            // subtype D, dated by DTA_ENTRADA_SAIDA. The second takes proposals whose vehicle has
            // DTA_NOTIFICACAO_CREDITO and VENDEDOR_VD set, dated by DTA_VENDA. Both sides require
            // the chassis in OFI_FICHA_SEGUIMENTO and the model in VEI_FAMILIA. A vehicle with no
            // matching VEI_AVALIACAO row still passes the evaluation test, because the correlated
            // MAX over a null key returns null.
            string queryRetornaVendasSeisMesesVeiculosPorFamilia =
                $@"SELECT FAM.FAMILIA,
                                COUNT(1) QUANTIDADE
                           FROM (SELECT VMO.FAMILIA
                                   FROM FAT_MOVIMENTO_CAPA FMC
                                  INNER JOIN (SELECT EMPRESA,
                                                     REVENDA,
                                                     NUMERO_NOTA_FISCAL,
                                                     SERIE_NOTA_FISCAL,
                                                     TIPO_TRANSACAO,
                                                     CONTADOR,
                                                     VEICULO
                                                FROM FAT_MOVIMENTO_VEICULO) FMV ON (FMC.EMPRESA = FMV.EMPRESA
                                                                                AND FMC.REVENDA = FMV.REVENDA
                                                                                AND FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL
                                                                                AND FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL
                                                                                AND FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO
                                                                                AND FMC.CONTADOR = FMV.CONTADOR)
                                  INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMV.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                                  INNER JOIN VEI_VEICULO VEI ON (FMV.EMPRESA = VEI.EMPRESA
                                                             AND FMV.VEICULO = VEI.VEICULO)
                                  INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (VEI.CHASSI = OFS.CHASSI)
                                  INNER JOIN (SELECT M1.EMPRESA,
                                                     M1.MODELO,
                                                     F1.FAMILIA
                                                FROM VEI_MODELO M1
                                               INNER JOIN VEI_FAMILIA F1 ON (M1.EMPRESA = F1.EMPRESA
                                                                         AND M1.FAMILIA = F1.FAMILIA)) VMO ON (VEI.EMPRESA = VMO.EMPRESA
                                                                                                           AND VEI.MODELO = VMO.MODELO)
                                   LEFT JOIN (SELECT AVALIACAO,
                                                     DTA_AVALIACAO,
                                                     DTA_VALIDADE,
                                                     EMPRESA,
                                                     CHASSI,
                                                     SITUACAO
                                                FROM VEI_AVALIACAO VA1
                                               WHERE AVALIACAO = (SELECT MAX(AVALIACAO)
                                                                    FROM VEI_AVALIACAO
                                                                   WHERE EMPRESA = VA1.EMPRESA
                                                                     AND CHASSI = VA1.CHASSI)) AVA ON (VEI.EMPRESA = AVA.EMPRESA
                                                                                                   AND VEI.CHASSI = AVA.CHASSI
                                                                                                   AND VEI.DTA_ENTRADA >= AVA.DTA_AVALIACAO
                                                                                                   AND AVA.SITUACAO = 'A'
                                                                                                   AND VEI.DTA_ENTRADA <= AVA.DTA_VALIDADE)
                                  WHERE   FMC.STATUS = 'F'
                                    AND  (AVA.AVALIACAO = (SELECT MAX(AV1.AVALIACAO)
                                                             FROM VEI_AVALIACAO AV1
                                                            WHERE AV1.EMPRESA = AVA.EMPRESA
                                                              AND AV1.CHASSI = AVA.CHASSI
                                                              AND AV1.SITUACAO = 'S')
                                     OR  (SELECT MAX(AV1.AVALIACAO)
                                            FROM VEI_AVALIACAO AV1
                                           WHERE AV1.EMPRESA = AVA.EMPRESA
                                             AND AV1.CHASSI = AVA.CHASSI
                                             AND AV1.SITUACAO = 'S') IS NULL)
                                    AND   FMC.EMPRESA = :empresa
                                    AND   FMC.REVENDA = :revenda
                                    AND ((FTT.TIPO = 'S'
                                    AND   FTT.SUBTIPO_TRANSACAO IN ('N', 'I'))
                                     OR  (FTT.TIPO = 'E'
                                    AND   FTT.SUBTIPO_TRANSACAO = 'D'))
                                    AND   VEI.NOVO_USADO = 'N'
                                    AND   FMC.DTA_ENTRADA_SAIDA BETWEEN :dataIni AND :dataFim
                                  UNION ALL
                                 SELECT VMO.FAMILIA
                                   FROM VEI_PROPOSTA VPR
                                  INNER JOIN VEI_VEICULO VEI ON (VPR.EMPRESA = VEI.EMPRESA
                                                             AND VPR.VEICULO = VEI.VEICULO)
                                  INNER JOIN CAC_CONTATO CCT ON (VPR.CONTATO = CCT.CONTATO
                                                             AND VPR.EMPRESA = CCT.EMPRESA
                                                             AND VPR.REVENDA = CCT.REVENDA)
                                  INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (VEI.CHASSI = OFS.CHASSI)
                                  INNER JOIN (SELECT M1.EMPRESA,
                                                     M1.MODELO,
                                                     M1.DES_MODELO,
                                                     F1.FAMILIA
                                                FROM VEI_MODELO M1
                                               INNER JOIN VEI_FAMILIA F1 ON (M1.EMPRESA = F1.EMPRESA
                                                                         AND M1.FAMILIA = F1.FAMILIA)) VMO ON (VEI.EMPRESA = VMO.EMPRESA
                                                                                                           AND VEI.MODELO = VMO.MODELO)
                                   LEFT OUTER JOIN VEI_AVALIACAO AVA ON (VEI.EMPRESA = AVA.EMPRESA
                                                                     AND VEI.CHASSI = AVA.CHASSI
                                                                     AND VEI.DTA_ENTRADA >= AVA.DTA_AVALIACAO
                                                                     AND AVA.SITUACAO = 'A'
                                                                     AND VEI.DTA_ENTRADA <= AVA.DTA_VALIDADE)
                                  INNER JOIN VEI_NEGOCIACAO VN ON (VN.EMPRESA = VPR.EMPRESA
                                                               AND VN.REVENDA = VPR.REVENDA
                                                               AND VN.PROPOSTA = VPR.PROPOSTA
                                                               AND VN.NEGOCIACAO = VPR.NEGOCIACAO_FINAL)
                                  WHERE (AVA.AVALIACAO = (SELECT MAX(AV1.AVALIACAO)
                                                            FROM VEI_AVALIACAO AV1
                                                           WHERE AV1.EMPRESA = AVA.EMPRESA
                                                             AND AV1.CHASSI = AVA.CHASSI)
                                     OR (SELECT MAX(AV1.AVALIACAO)
                                           FROM VEI_AVALIACAO AV1
                                          WHERE AV1.EMPRESA = AVA.EMPRESA
                                            AND AV1.CHASSI = AVA.CHASSI) IS NULL)
                                    AND VPR.EMPRESA = :empresa
                                    AND VPR.REVENDA = :revenda
                                    AND VEI.DTA_NOTIFICACAO_CREDITO IS NOT NULL
                                    AND VEI.VENDEDOR_VD IS NOT NULL
                                    AND VEI.NOVO_USADO = 'N'
                                    AND VEI.DTA_VENDA BETWEEN :dataIni AND :dataFim
                                 ) FAM
                          GROUP BY FAM.FAMILIA";
            // The window comes from periodoSemanas.dataIni and dataFim and includes both ends, as
            // BETWEEN does; the property names of the anonymous object become :dataIni and
            // :dataFim.
            return DbContext.ObterLista<GestaoAcessoriosFamiliaResult>(queryRetornaVendasSeisMesesVeiculosPorFamilia, new { empresa, revenda, periodoSemanas.dataIni, periodoSemanas.dataFim }, transaction, buffered: true);
        }

        /// <summary>Retorna o total de movimentação de peças por item de estoque dos últimos 6 meses</summary>
        private List<GestaoAcessoriosMovimentoItensResult> BuscaMovimentoItensSeisMeses(int empresa, int revenda, PeriodoSemanas periodoSemanas, IDbTransaction transaction = null)
        {
            // Returns one row per stock item and vehicle family for items of this Revenda whose
            // category has IDENTIFICACAO 'A' and whose ITEM_DE_FABRICA is 'S'. The family comes
            // from service-order invoices in the date window that contained the item (STATUS 'F',
            // TIPO 'S', subtype N or I, ATUALIZA_DEMANDA 'S'), through the attended chassis's
            // model. Because that join is inner, items never invoiced this way are left out.
            // QtdeDemanda6Meses is the item's TOY_DEMANDA_SEMANA total between semanaIni and
            // semanaFim. It is the same on every family row of the item and is null when the item
            // has no weekly demand rows.
            string queryRetornaMovimentosSeisMesesItens =
                $@"select PIE.ITEM_ESTOQUE as ItemEstoque,
                                FAMILIA.FAMILIA as Familia,
                                TDS.QTDEDEMANDA as QtdeDemanda6Meses
                           FROM PEC_ITEM_REVENDA PIR
                          INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIR.EMPRESA
                                                          AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                          INNER JOIN PEC_CATEGORIA PC ON (PIE.EMPRESA = PC.EMPRESA
                                                      AND PIE.CATEGORIA = PC.CATEGORIA)
                           LEFT JOIN (SELECT SUM(TDS.DEMANDA) QTDEDEMANDA,
                                             TDS.EMPRESA,
                                             TDS.REVENDA,
                                             TDS.ITEM_ESTOQUE
                                        FROM TOY_DEMANDA_SEMANA TDS
                                       WHERE TDS.ANO_SEMANA BETWEEN :semanaIni AND :semanaFim
                                       GROUP BY TDS.EMPRESA,
                                                TDS.REVENDA,
                                                TDS.ITEM_ESTOQUE) TDS ON (TDS.EMPRESA = PIR.EMPRESA
                                                                      AND TDS.REVENDA = PIR.REVENDA
                                                                      AND TDS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                          INNER JOIN (SELECT FMI.EMPRESA,
                                             FMI.REVENDA,
                                             FMI.ITEM_ESTOQUE,
                                             VF.FAMILIA AS FAMILIA
                                        FROM FAT_MOVIMENTO_CAPA FMC
                                       INNER JOIN OFI_ORDEM_SERVICO OOS ON (FMC.EMPRESA = OOS.EMPRESA
                                                                        AND FMC.REVENDA = OOS.REVENDA
                                                                        AND FMC.CONTATO = OOS.CONTATO)
                                       INNER JOIN OFI_ATENDIMENTO OA ON (OOS.EMPRESA = OA.EMPRESA
                                                                     AND OOS.REVENDA = OA.REVENDA
                                                                     AND OOS.CONTATO = OA.CONTATO)
                                       INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OA.CHASSI = OFS.CHASSI)
                                       INNER JOIN VEI_MODELO VM ON (OFS.EMPRESA = VM.EMPRESA
                                                                AND OFS.MODELO = VM.MODELO)
                                       INNER JOIN VEI_FAMILIA VF ON (VF.EMPRESA = VM.EMPRESA
                                                                 AND VF.FAMILIA = VM.FAMILIA)
                                       INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA
                                                                         AND FMI.REVENDA = FMC.REVENDA
                                                                         AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                                         AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                                         AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                                         AND FMI.CONTADOR = FMC.CONTADOR)
                                       INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                       WHERE FMC.DTA_ENTRADA_SAIDA BETWEEN :dataIni AND :dataFim
                                         AND FMC.STATUS = 'F'
                                         AND FTT.TIPO = 'S'
                                         AND FTT.SUBTIPO_TRANSACAO IN ('N', 'I')
                                         AND FTT.ATUALIZA_DEMANDA = 'S'
                                       GROUP BY FMI.EMPRESA,
                                                FMI.REVENDA,
                                                FMI.ITEM_ESTOQUE,
                                                VF.FAMILIA) FAMILIA ON (FAMILIA.EMPRESA = PIR.EMPRESA
                                                                    AND FAMILIA.REVENDA = PIR.REVENDA
                                                                    AND FAMILIA.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                          WHERE PIR.EMPRESA = :empresa
                            AND PIR.REVENDA = :revenda
                            AND PC.IDENTIFICACAO = 'A'
                            AND PIE.ITEM_DE_FABRICA = 'S'
                          ORDER BY PIE.DES_ITEM_ESTOQUE";
            // Two windows are bound: week numbers for the weekly demand sum and dates for the
            // invoice-based family link. Rows are ordered by item description, which also sets the
            // insert order in GravaDemandaAcessorios.
            return DbContext.ObterLista<GestaoAcessoriosMovimentoItensResult>(queryRetornaMovimentosSeisMesesItens, new { empresa, revenda, periodoSemanas.semanaIni, periodoSemanas.semanaFim, periodoSemanas.dataIni, periodoSemanas.dataFim }, transaction, buffered: true);
        }

    }
}
