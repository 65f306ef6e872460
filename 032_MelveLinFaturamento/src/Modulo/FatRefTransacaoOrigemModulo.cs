/*
 * Maintains FAT_REF_TRANSACAO_ORIGEM, where each row is keyed by empresa, revenda,
 * transaction-origin type and origin. It lists, inserts, updates and deletes rows and checks that
 * a row exists. It also reads a transaction type's subtype. Each write is followed by a
 * GravaLogAlteracao call carrying an action code ("I", "A" or "E"), the table name, a key string
 * and before and after images. Update and delete read the current row before changing it, so the
 * log can hold the prior values.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Modulo
{
    public class FatRefTransacaoOrigemModulo : BaseModulo
    {
        /// <summary>
        /// Shared helper used only to write the change log after each insert, update and delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public List<FatRefTransacaoOrigemModel> GetFatRefTransacaoOrigem(int Empresa, int Revenda)
        {
            // The two ints are interpolated into the SQL text instead of bound. GetSelectString
            // ends with a space, so "where" can be appended directly. This read goes through
            // Conexao.GetInstance() rather than DbContext.
            string SQLCommand = GetSelectString() + $"where EMPRESA = {Empresa} and REVENDA = {Revenda}";
            return Conexao.GetInstance().ObterLista<FatRefTransacaoOrigemModel>(SQLCommand, false);
        }

        /// <summary>
        /// The aliases map each column onto its FatRefTransacaoOrigemModel property. The trailing
        /// space lets callers append a where clause without adding one.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa, 
                        REVENDA as Revenda, 
                        TIPO_TRANSACAO_ORIGEM as TipoTransacaoOrigem, 
                        ORIGEM as Origem
                    from FAT_REF_TRANSACAO_ORIGEM ";
        }

        public void PostFatRefTransacaoOrigem(FatRefTransacaoOrigemModel model)
        {
            string insert = @"insert into FAT_REF_TRANSACAO_ORIGEM
                                    (EMPRESA, REVENDA, TIPO_TRANSACAO_ORIGEM, ORIGEM)
                                values
                                    (:Empresa, :Revenda, :TipoTransacaoOrigem, :Origem)";

            DbContext.Execute(insert, model);

            // The insert logs the same model as both before and after image. The key is
            // empresa-revenda-origem-tipo; for example, empresa 1, revenda 2, origem 5 and type
            // "V" give "1-2-5-V".
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "FAT_REF_TRANSACAO_ORIGEM", $"{model.Empresa}-{model.Revenda}-{model.Origem}-{model.TipoTransacaoOrigem}", model, model);
        }

        /// <summary>
        /// Here model carries the current key, and the TipoTransacaoOrigem and Origem arguments are
        /// the new values to write. The Old parameters come from model.
        /// </summary>
        public void PutFatRefTransacaoOrigem(FatRefTransacaoOrigemModel model,
            string TipoTransacaoOrigem, int Origem)
        {
            var Parameters = new
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                OrigemOld = model.Origem,
                TipoTransacaoOrigemOld = model.TipoTransacaoOrigem,
                Origem = Origem,
                TipoTransacaoOrigem = TipoTransacaoOrigem,
            };

            // The row is read before the update because the update changes the key columns, and
            // the old key would no longer find it afterward.
            FatRefTransacaoOrigemModel modelOld = DbContext.Obter<FatRefTransacaoOrigemModel>(GetSelectString() + @" where EMPRESA = :Empresa
                                                                                                   and REVENDA = :Revenda
                                                                                                   and ORIGEM = :OrigemOld
                                                                                                   and TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigemOld", Parameters);
            string update = @"update FAT_REF_TRANSACAO_ORIGEM set
                                     TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigem,
                                     ORIGEM = :Origem
                                where
                                     EMPRESA = :Empresa and
                                     REVENDA = :Revenda and
                                     TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigemOld and
                                     ORIGEM = :OrigemOld";

            // The update matches on the old key and sets both key columns to the new values. The
            // other two key columns stay as they are.
            DbContext.Execute(update, Parameters);

            // The log key and the after image carry the new key values written.
            var modelNew = new FatRefTransacaoOrigemModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                TipoTransacaoOrigem = TipoTransacaoOrigem,
                Origem = Origem,
            };
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "FAT_REF_TRANSACAO_ORIGEM", $"{model.Empresa}-{model.Revenda}-{Origem}-{TipoTransacaoOrigem}", modelOld, modelNew);
        }

        public void DeleteFatRefTransacaoOrigem(int Empresa, int Revenda,
            string TipoTransacaoOrigem, int Origem)
        {
            var Parameters = new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Origem = Origem,
                TipoTransacaoOrigem = TipoTransacaoOrigem,
            };

            // The row is read first because after the delete there is nothing left to load for the
            // log.
            FatRefTransacaoOrigemModel modelOld = DbContext.Obter<FatRefTransacaoOrigemModel>(GetSelectString() + @" where EMPRESA = :Empresa
                                                                                                   and REVENDA = :Revenda
                                                                                                   and ORIGEM = :Origem
                                                                                                   and TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigem", Parameters);
            string delete = @"delete from FAT_REF_TRANSACAO_ORIGEM
                                       where
                                             EMPRESA = :Empresa and
                                             REVENDA = :Revenda and
                                             TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigem and
                                             ORIGEM = :Origem";
            DbContext.Execute(delete, Parameters);

            // A delete logs the removed row as both before and after image.
            _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E",
                "FAT_REF_TRANSACAO_ORIGEM",
                $"{Empresa}-{Revenda}-{Origem}-{TipoTransacaoOrigem}",
                modelOld, modelOld);
        }

        /// <summary>
        /// Returns true only when the query yields exactly 1, which is the constant selected for a
        /// matching row.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda,
            string TipoTransacaoOrigem, int Origem)
        {
            return DbContext.ObterScalar<int>(@"select 1
                                                  from FAT_REF_TRANSACAO_ORIGEM
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and ORIGEM = :Origem
                                                   and TIPO_TRANSACAO_ORIGEM = :TipoTransacaoOrigem",
                                                  new
                                                  {
                                                      Empresa = Empresa,
                                                      Revenda = Revenda,
                                                      TipoTransacaoOrigem = TipoTransacaoOrigem,
                                                      Origem = Origem,
                                                  }) == 1;
        }
        public string ObterTipoTransacao(string tipoTransacao)
        {
            var mSQLCommand = @"select ftt.SUBTIPO_TRANSACAO as SubTipo
                             from FAT_TIPO_TRANSACAO ftt
                            where ftt.TIPO_TRANSACAO = :tipoTransacao";

            // Returns the SUBTIPO_TRANSACAO of the given transaction type code as a string.
            return DbContext.ObterScalar<string>(mSQLCommand, new { tipoTransacao = tipoTransacao });
        }
    }
}
