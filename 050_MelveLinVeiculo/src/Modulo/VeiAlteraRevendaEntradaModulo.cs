/*
 * Finds vehicle entry invoices and moves one, together with its vehicle, to another dealership of
 * the same company. The search checks the filter first, then adds optional conditions to a fixed
 * join of invoice header, invoice vehicle line, vehicle and follow-up record. The move draws an
 * operation number and then opens one transaction on the shared DbContext. It passes that
 * transaction to every module it calls, so copying, deleting and re-pointing commit or roll back
 * together.
 */
using System;
using RestSharp.Extensions;
using RestSharp;
using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using MelveLin.Utils;
using Newtonsoft.Json;
using Dapper;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models;
using MelveLin.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiAlteraRevendaEntradaModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public VeiAlteraRevendaEntradaModulo() { }

        /// <summary>
        /// Rows come only from headers with STATUS 'A' for the filter's Empresa, and only for
        /// vehicles that have a follow-up record, because that table is inner-joined on chassis.
        /// DISTINCT folds the duplicate rows that join can produce.
        /// </summary>
        public List<ResultadoNotaVei> BuscaNotaVeiculo(AlteraRevendaFiltro filtro)
        {
            if (!IsFiltroValido(filtro))
            {
                throw new BeltaroException("Preencha ao menos o Número da Nota e o Chassi!", "", null, 412);
            }

            var sql = @"SELECT DISTINCT MC.EMPRESA as Empresa, 
                                        MC.REVENDA as Revenda, MC.REVENDA_COMPROMISSO as RevendaCompromisso, 
                                        MC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal, MC.SERIE_NOTA_FISCAL as SerieNotaFiscal, 
                                        MC.TIPO_TRANSACAO as Transacao, 
                                        MC.OPERACAO as Operacao, 
                                        MC.FATOPERACAO as FatOperacao, 
                                        VV.CHASSI as Chassi, VV.MODELO as Modelo, VV.NOVO_USADO as NovoUsado, 
                                        VV.VAL_COMPRA as ValorVeiculo, 
                                        MC.CONTADOR as Contador 
                                FROM FAT_MOVIMENTO_CAPA MC 
                                        INNER JOIN FAT_MOVIMENTO_VEICULO MV ON(
                                            MV.EMPRESA = MC.EMPRESA 
                                            AND MV.REVENDA = MC.REVENDA 
                                            AND MV.TIPO_TRANSACAO = MC.TIPO_TRANSACAO 
                                            AND MV.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL 
                                            AND MV.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL 
                                            AND MV.CONTADOR = MC.CONTADOR) 
                                        INNER JOIN VEI_VEICULO VV ON(
                                            VV.EMPRESA = MV.EMPRESA 
                                            AND VV.VEICULO = MV.VEICULO) 
                                        INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON(OFS.CHASSI = VV.CHASSI) 
                                WHERE MC.EMPRESA = :Empresa 
                                        AND MC.STATUS = 'A'";

            // The number is parsed through its string form. A failed parse, zero or a negative
            // value adds no number condition, so the search then covers every invoice number.
            Int32.TryParse(filtro.NumeroNotaFiscal.ToString(), out Int32 _numeroNotaFiscal);
            if (_numeroNotaFiscal > 0)
            {
                sql = sql + " AND MC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal ";
            }

            if (!String.IsNullOrEmpty(filtro.Chassi))
            {
                sql = sql + " AND VV.CHASSI = :Chassi ";
            }

            if(!String.IsNullOrEmpty(filtro.SerieNotaFiscal))
            {
                sql = sql + " AND MC.SERIE_NOTA_FISCAL = :SerieNotaFiscal ";
            }

            // The filter supplies :Empresa and the other placeholders by property name, so a
            // property whose condition was not appended is simply unused.
            return DbContext.ObterLista<ResultadoNotaVei>(sql, filtro);
        }

        /// <summary>
        /// Moves an entry invoice of a vehicle to another dealership: the invoice header and its
        /// vehicle lines are copied under NovaRevenda and removed from the old one, and the
        /// vehicle and its follow-up record (OFI_FICHA_SEGUIMENTO) get the new dealership. All of
        /// it runs in one transaction.
        /// </summary>
        public void AtualizaRevendaNotaVei(VeiAlteraRevendaEntradaModel pItem, int NovaRevenda, int usuario, MelveLin.DTO.Interfaces.IOfiFichaSeguimentoModulo fichaSeguimentoModulo)
        {
            // The header takes a new operation number of the new dealership (GER_OPERACAO); its
            // FATOPERACAO is renumbered there by ClonarNotaCapa when the invoice has one.
            int novaOperacao = _funcoesGerais.BuscaProximoNumero(pItem.Empresa, NovaRevenda, "GER_OPERACAO", "OPERACAO", 1, "", 0);

            var transaction = DbContext.BeginTrasaction();

            try
            {
                // Both modules share this DbContext and receive the transaction, so their
                // statements run inside it.
                var capaModulo = new FatMovimentoCapaModulo(DbContext);
                var veiculoNotaModulo = new FatMovimentoVeiculoModulo(DbContext);

                // The copies are made first because they are built from the old header and vehicle
                // lines, which the deletes below remove. A null FatOperacao is passed as 0.
                capaModulo.ClonarNotaCapa(NovaRevenda, novaOperacao, pItem.FatOperacao.GetValueOrDefault(), pItem.Empresa, pItem.Revenda,
                    pItem.NumeroNotaFiscal, pItem.SerieNotaFiscal, pItem.Transacao, pItem.Contador, transaction);
                veiculoNotaModulo.ClonarNotaVeiculo(NovaRevenda, pItem.Empresa, pItem.Revenda, pItem.NumeroNotaFiscal, pItem.SerieNotaFiscal,
                    pItem.Transacao, pItem.Contador, transaction);

                // The vehicle lines are deleted before their header.
                veiculoNotaModulo.ExcluirNotaVeiculo(pItem.Empresa, pItem.Revenda, pItem.NumeroNotaFiscal, pItem.SerieNotaFiscal, pItem.Transacao,
                    pItem.Contador, transaction);
                capaModulo.ExcluiRegistroFatMovimentoCapa(pItem.Empresa, pItem.Revenda, pItem.NumeroNotaFiscal, pItem.SerieNotaFiscal, pItem.Transacao,
                    pItem.Contador, transaction);

                new VeiVeiculoModulo(DbContext).AlterarRevendaVeiculo(NovaRevenda, pItem.Empresa, pItem.Revenda, pItem.Chassi, transaction);
                // The injected follow-up module is given the DbContext and the transaction
                // explicitly, so its change stays in the same unit.
                fichaSeguimentoModulo.AlterarRevendaFichaSeguimento(NovaRevenda, pItem.Empresa, pItem.Revenda, pItem.Chassi, DbContext, transaction);

                transaction.Commit();
            }
            catch (Exception)
            {
                // Any failure in the steps above undoes all of them. throw; rethrows the original
                // exception with its stack trace.
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Returns true only when NumeroNotaFiscal is non-null and Chassi has a value; the series
        /// is optional. filtro itself is dereferenced, so it must not be null.
        /// </summary>
        public Boolean IsFiltroValido(AlteraRevendaFiltro filtro)
        {
            return (filtro.NumeroNotaFiscal != null && filtro.Chassi.HasValue());
        }

    }
}
