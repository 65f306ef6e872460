/*
 * Maintains transfer mappings in FAT_MAPA_TIPO_TRANSACAO, the same table that
 * FatMapaTipoTransacaoModulo checks by destination type. Each mapping links an origin revenda and
 * origin transaction type to a destination transaction type. The key is company, revenda, origin
 * revenda and origin type. Insert, update and delete each log through GravaLogAlteracao, and
 * update and delete read the stored row first so the log holds the prior state. Every method in
 * this file except GetFatMapaTransferencia binds its values as named parameters.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using static MelveLin.Utils.Conexao;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public class FatMapaTransferenciaModulo : BaseModulo
    {
        /// <summary>
        /// Writes the change-log entries for every insert, update and delete in this class.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        
        /// <summary>
        /// Lists a company's and revenda's mappings, sorted by origin revenda and then by origin
        /// transaction type.
        /// </summary>
        public List<FatMapaTransferenciaModel> GetFatMapaTransferencia(int Empresa, int Revenda)
        {
            var sql = GetSelectString() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda} order by REVENDA_ORIGEM, TIPO_TRANSACAO_ORIGEM";

            return Conexao.GetInstance().ObterLista<FatMapaTransferenciaModel>(sql);
        }

        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        REVENDA_ORIGEM as RevendaOrigem,
                        TIPO_TRANSACAO_ORIGEM as TipoTransacaoOrigem,
                        TIPO_TRANSACAO_DESTINO as TipoTransacaoDestino
                      from FAT_MAPA_TIPO_TRANSACAO ";
        }
        /// <summary>
        /// Inserts one mapping and logs it with "I". The key string joins company, revenda, origin
        /// revenda and origin type with dashes.
        /// </summary>
        public void PostFatMapaTransferencia(FatMapaTransferenciaModel model)
        {
            var sql = @"insert into FAT_MAPA_TIPO_TRANSACAO 
                                       (EMPRESA, 
                                        REVENDA, 
                                        REVENDA_ORIGEM, 
                                        TIPO_TRANSACAO_ORIGEM, 
                                        TIPO_TRANSACAO_DESTINO)
                                values
                                    (:Empresa, :Revenda, :RevendaOrigem, :TipoTransacaoOrigem, :TipoTransacaoDestino)";

            DbContext.Execute(sql, model);

            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "FAT_MAPA_TIPO_TRANSACAO", 
                $"{model.Empresa}-{model.Revenda}-{model.RevendaOrigem}-{model.TipoTransacaoOrigem}", model, model);
        }

        /// <summary>
        /// RevendaOrigem and TipoTransacaoOrigem are the current key values, while the model
        /// carries the new ones. This allows the origin part of the key to change.
        /// </summary>
        public void PutFatMapaTransferencia(FatMapaTransferenciaModel model, int RevendaOrigem, string TipoTransacaoOrigem)
        {
            // A single parameter object holds both the new values and the old key, renamed with
            // the suffix Old, so the same object binds both the SET and the WHERE placeholders.
            var parametros = new
            {
                model.Empresa,
                model.Revenda,
                model.RevendaOrigem,
                model.TipoTransacaoOrigem,
                model.TipoTransacaoDestino,
                RevendaOrigemOld = RevendaOrigem,
                TipoTransacaoOrigemOld = TipoTransacaoOrigem
            };

            // Loads the row under its old key before the update so the log's before image holds
            // the values that were replaced.
            var registroOriginal = DbContext.Obter<FatMapaTransferenciaModel>($@"{GetSelectString()} where EMPRESA = :Empresa
                                                                                                  and REVENDA = :Revenda
                                                                                                  and REVENDA_ORIGEM = :RevendaOrigemOld
                                                                                                  and TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigemOld", parametros);

            var sql = @"update FAT_MAPA_TIPO_TRANSACAO set
                                    REVENDA_ORIGEM = :RevendaOrigem,
                                    TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigem,
                                    TIPO_TRANSACAO_DESTINO = :TipoTransacaoDestino
                                where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    REVENDA_ORIGEM = :RevendaOrigemOld and
                                    TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigemOld";

            DbContext.Execute(sql, parametros);

            // Logs with "A", keyed by the new origin values taken from the model.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "FAT_MAPA_TIPO_TRANSACAO", 
                $"{model.Empresa}-{model.Revenda}-{model.RevendaOrigem}-{model.TipoTransacaoOrigem}", registroOriginal, model);
        }
        /// <summary>
        /// Deletes one mapping by its full key after loading it so it can be logged.
        /// </summary>
        public void DeleteFatMapaTransferencia(int Empresa, int Revenda, int RevendaOrigem, string TipoTransacaoOrigem)
        {
            var parametros = new
            {
                Empresa,
                Revenda,
                RevendaOrigem,
                TipoTransacaoOrigem
            };

            var registroOriginal = DbContext.Obter<FatMapaTransferenciaModel>($@"{GetSelectString()} where EMPRESA = :Empresa
                                                                                                  and REVENDA = :Revenda
                                                                                                  and REVENDA_ORIGEM = :RevendaOrigem
                                                                                                  and TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigem", parametros);

            var sql = @"delete from FAT_MAPA_TIPO_TRANSACAO 
                                       where EMPRESA = :Empresa
                                         and REVENDA = :Revenda
                                         and REVENDA_ORIGEM = :RevendaOrigem
                                         and TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigem";

            DbContext.Execute(sql, parametros);

            // The log passes "E", with the deleted row as both the before and after image.
            _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E", "FAT_MAPA_TIPO_TRANSACAO", 
                $"{Empresa}-{Revenda}-{RevendaOrigem}-{TipoTransacaoOrigem}", registroOriginal, registroOriginal);
        }

        /// <summary>
        /// Selects the constant 1 for a matching row. The check is true only when the scalar read
        /// back equals 1.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int RevendaOrigem, string TipoTransacaoOrigem)
        {
            var sql = @"select 1
                                                  from FAT_MAPA_TIPO_TRANSACAO
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and REVENDA_ORIGEM = :RevendaOrigem
                                                   and TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigem";

            return DbContext.ObterScalar<int>(sql, new { Empresa, Revenda, RevendaOrigem, TipoTransacaoOrigem }) == 1;
        }

    }
}
