/*
 * Reads and writes rows of the SCA_DADOS_GARANTIA_RECLAMACAO2 table through the inherited
 * DbContext, using SQL with colon-prefixed named parameters that are bound from the properties of
 * the object passed alongside. There are three reads: every row, one row by its parent IdGarantia,
 * and a joined read that adds descriptions, mileage and gross weight from related tables. Create
 * and update take a model that carries defect-group and failure codes, and AtualizaId turns those
 * codes into ids before the SQL runs. Every method takes an optional transaction and hands it on,
 * so callers can group several calls.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    #region SCA_DADOS_GARANTIA_RECLAMACAO2

    public class ScaDadosGarantiaReclamacao2Modulo : BaseModulo
    {
        /// <summary>
        /// Provides the shallow copy used by AtualizaId and the next-key lookup used when creating
        /// a row.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;

        /// <summary>
        /// Translates CodGrupoDefeito into IdGrupoDefeito in AtualizaId.
        /// </summary>
        readonly ScaCadGrupoDefeitoModulo moduloCadGrupoDefeito;

        /// <summary>
        /// Translates CodFalha into IdFalha in AtualizaId.
        /// </summary>
        readonly ScaCadFalhasModulo moduloCadFalhas;

        /// <summary>
        /// Passes null to the other constructor, so BaseModulo decides what DbContext holds in that
        /// case.
        /// </summary>
        public ScaDadosGarantiaReclamacao2Modulo()
            : this(null)
        {
        }

        public ScaDadosGarantiaReclamacao2Modulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            // The base constructor has already run at this point, so DbContext is set and both
            // lookup modules get the same context as this module.
            moduloCadGrupoDefeito = new ScaCadGrupoDefeitoModulo(DbContext);
            moduloCadFalhas = new ScaCadFalhasModulo(DbContext);
            funcoesGerais = new FuncoesGerais();
        }

        /// <summary>
        /// There is no WHERE clause, so this returns every row in the table. The empty anonymous
        /// object only fills the parameter argument.
        /// </summary>
        public List<ScaDadosGarantiaReclamacao2Model> ObterListaScaDadosGarantiaReclamacao2(IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						ID_GARANTIA_RECLAMA_2 IdGarantiaReclama2,
						ID_GARANTIA IdGarantia,
						ID_GRUPO_DEFEITO IdGrupoDefeito,
						MARCA Marca,
						LINHA Linha,
						EMPRESA Empresa,
						PECA_CAUSADORA PecaCausadora,
						ID_FALHA IdFalha,
						EXPORTACAO Exportacao,
						EXTENSAO_GARANTIA ExtensaoGarantia,
						KM_PICKUP KmPickup,
						KM_GUINCHO KmGuincho,
						PESO_VEICULO PesoVeiculo,
						NF1 Nf1,
						NF2 Nf2,
						DTA_NF DtaNf,
						DTA_REPARO_ANT DtaReparoAnt,
						KM_REPARO_ANT KmReparoAnt,
						MOTOR Motor,
						DTA_INSP_ENTREGA DtaInspEntrega,
						AUTORIZA_GOODWILL AutorizaGoodwill
					FROM SCA_DADOS_GARANTIA_RECLAMACAO2";
            return DbContext.ObterLista<ScaDadosGarantiaReclamacao2Model>(sql, new { }, transaction);
        }

        /// <summary>
        /// The LEFT JOINs fill in lookup descriptions and leave them null when nothing matches. The
        /// INNER JOIN chain goes guarantee, service order, contact, owner record, segment record,
        /// and a row appears only when every link in it exists, even though no owner-record column
        /// is selected. WHERE 1 = 1 lets the filter below be appended with a plain AND.
        /// </summary>
        public ScaDadosGarantiaReclamacao2Result ObterRegistroScaDadosGarantiaReclamacao2(ScaDadosGarantiaReclamacao2IdRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT r2.ID_GARANTIA_RECLAMA_2 IdGarantiaReclama2,
                               r2.ID_GARANTIA IdGarantia,
                               gd.ID_GRUPO_DEFEITO IdGrupoDefeito,
                               gd.COD_GRUPO_DEFEITO CodGrupoDefeito,
                               gd.DESCRICAO DesGrupoDefeito,
                               r2.MARCA Marca,
                               r2.LINHA Linha,
                               pg.DES_GRUPO DesGrupo,
                               r2.EMPRESA Empresa,
                               r2.PECA_CAUSADORA PecaCausadora,
                               pie.DES_ITEM_ESTOQUE DesPecaCausadora,
                               r2.ID_FALHA IdFalha,
                               cf.COD_FALHA CodFalha,
                               cf.DESCRICAO DesFalha,
                               r2.EXPORTACAO Exportacao,
                               r2.EXTENSAO_GARANTIA ExtensaoGarantia,
                               os.KILOMETRAGEM Kilometragem,
                               ofs.PESO_BRUTO PesoBruto,
                               r2.KM_PICKUP KmPickup,
                               r2.KM_GUINCHO KmGuincho,
                               r2.PESO_VEICULO PesoVeiculo,
                               r2.NF1 Nf1,
                               r2.NF2 Nf2,
                               r2.DTA_NF DtaNf,
                               r2.DTA_REPARO_ANT DtaReparoAnt,
                               r2.KM_REPARO_ANT KmReparoAnt,
                               r2.MOTOR Motor,
                               r2.DTA_INSP_ENTREGA DtaInspEntrega,
                               r2.AUTORIZA_GOODWILL AutorizaGoodwill
                          FROM SCA_DADOS_GARANTIA_RECLAMACAO2 r2
                          LEFT JOIN SCA_CAD_GRUPO_DEFEITO gd ON (gd.ID_GRUPO_DEFEITO = r2.ID_GRUPO_DEFEITO)
                          LEFT JOIN PEC_GRUPO pg ON (pg.MARCA = r2.MARCA
                                                 and pg.GRUPO = r2.LINHA)
                          LEFT JOIN PEC_ITEM_ESTOQUE pie ON (pie.EMPRESA = r2.EMPRESA
                                                         and pie.ITEM_ESTOQUE = r2.PECA_CAUSADORA)
                          LEFT JOIN SCA_CAD_FALHAS cf ON (cf.ID_FALHA = r2.ID_FALHA)
                         INNER JOIN SCA_DADOS_GARANTIA g ON (g.ID_GARANTIA = r2.ID_GARANTIA)
                         INNER JOIN OFI_ORDEM_SERVICO os ON (os.EMPRESA  = g.EMPRESA
                                                         and os.REVENDA = g.REVENDA
                                                         and os.NRO_OS  = g.NRO_OS)
                         INNER JOIN CAC_CONTATO cc ON (cc.EMPRESA = os.EMPRESA
                                                   and cc.REVENDA = os.REVENDA
                                                   and cc.CONTATO = os.CONTATO)
                         INNER JOIN OFI_FICHA_PROPRIETARIO ofp ON (ofp.CLIENTE = cc.CLIENTE
                                                               and ofp.CHASSI  = cc.CHASSI)
                         INNER JOIN OFI_FICHA_SEGUIMENTO ofs ON (ofs.CHASSI  = cc.CHASSI)
                         WHERE 1 = 1";

            // A positive IdGarantiaReclama2 selects by this table's own key, and 0 or less falls
            // back to the parent key. For example, {IdGarantiaReclama2 = 0, IdGarantia = 57} adds
            // "AND r2.ID_GARANTIA = :IdGarantia" and binds 57.
            if (identificadorRegistro.IdGarantiaReclama2 > 0)
            {
                sql += @" AND r2.ID_GARANTIA_RECLAMA_2 = :IdGarantiaReclama2 ";
            }
            else
            {
                sql += @" AND r2.ID_GARANTIA = :IdGarantia ";
            }

            // The request object itself is the parameter source, so its property names must match
            // the :IdGarantiaReclama2 and :IdGarantia placeholders.
            return DbContext.Obter<ScaDadosGarantiaReclamacao2Result>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Obter ScaDadosGarantiaReclamacao2 pelo ID de "Pai"
        /// </summary>
        public ScaDadosGarantiaReclamacao2Model ObterRegistroScaDadosGarantiaReclamacao2(long IdGarantia, IDbTransaction transaction = null)
        {
            // Unlike the joined read, this overload queries only this table, so no descriptions,
            // Kilometragem or PesoBruto come back.
            string sql = @"SELECT 
						ID_GARANTIA_RECLAMA_2 IdGarantiaReclama2,
						ID_GARANTIA IdGarantia,
						ID_GRUPO_DEFEITO IdGrupoDefeito,
						MARCA Marca,
						LINHA Linha,
						EMPRESA Empresa,
						PECA_CAUSADORA PecaCausadora,
						ID_FALHA IdFalha,
						EXPORTACAO Exportacao,
						EXTENSAO_GARANTIA ExtensaoGarantia,
						KM_PICKUP KmPickup,
						KM_GUINCHO KmGuincho,
						PESO_VEICULO PesoVeiculo,
						NF1 Nf1,
						NF2 Nf2,
						DTA_NF DtaNf,
						DTA_REPARO_ANT DtaReparoAnt,
						KM_REPARO_ANT KmReparoAnt,
						MOTOR Motor,
						DTA_INSP_ENTREGA DtaInspEntrega,
						AUTORIZA_GOODWILL AutorizaGoodwill
					FROM SCA_DADOS_GARANTIA_RECLAMACAO2
					WHERE ID_GARANTIA = :IdGarantia ";

            // The anonymous member name IdGarantia is what binds to the :IdGarantia placeholder.
            return DbContext.Obter<ScaDadosGarantiaReclamacao2Model>(sql, new { IdGarantia }, transaction);
        }

        /// <summary>
        /// Copies the code model onto the id model, then replaces IdGrupoDefeito and IdFalha only
        /// when the matching code is non-empty. With CodFalha null or "", IdFalha keeps whatever
        /// the shallow copy carried over. The lookups use the caller's transaction, so they can see
        /// rows that transaction has not yet committed.
        /// </summary>
        private ScaDadosGarantiaReclamacao2IdModel AtualizaId(ScaDadosGarantiaReclamacao2CodModel registro, IDbTransaction transaction = null)
        {
            var registroIdModel = funcoesGerais.CopiaSuperficial<ScaDadosGarantiaReclamacao2IdModel>(registro);

            if (!string.IsNullOrEmpty(registro.CodGrupoDefeito))
            {
                registroIdModel.IdGrupoDefeito = moduloCadGrupoDefeito.ObterIdGrupoDefeito(registro.CodGrupoDefeito, transaction);
            }

            if (!string.IsNullOrEmpty(registro.CodFalha))
            {
                registroIdModel.IdFalha = moduloCadFalhas.ObterIdCadFalhas(registro.CodFalha, transaction);
            }
            return registroIdModel;
        }

        public string CriaRegistroScaDadosGarantiaReclamacao2(ScaDadosGarantiaReclamacao2CodModel registro, IDbTransaction transaction = null)
        {
            // Codes are resolved before the key is generated and the INSERT runs, so the row is
            // stored with ids rather than codes.
            var registroIdModel = AtualizaId(registro, transaction);

            // The generated key always overwrites any IdGarantiaReclama2 the caller supplied. The
            // result is cast to long because this column is a long in the model.
            registroIdModel.IdGarantiaReclama2 = (long)funcoesGerais.BuscaProximoNumero("SCA_DADOS_GARANTIA_RECLAMACAO2", "ID_GARANTIA_RECLAMA_2", 1, "", 0);
            string sql = @"INSERT INTO SCA_DADOS_GARANTIA_RECLAMACAO2 (
					ID_GARANTIA_RECLAMA_2,
					ID_GARANTIA,
					ID_GRUPO_DEFEITO,
					MARCA,
					LINHA,
					EMPRESA,
					PECA_CAUSADORA,
					ID_FALHA,
					EXPORTACAO,
					EXTENSAO_GARANTIA,
					KM_PICKUP,
					KM_GUINCHO,
					PESO_VEICULO,
					NF1,
					NF2,
					DTA_NF,
					DTA_REPARO_ANT,
					KM_REPARO_ANT,
					MOTOR,
					DTA_INSP_ENTREGA,
					AUTORIZA_GOODWILL)
					VALUES (
					:IdGarantiaReclama2,
					:IdGarantia,
					:IdGrupoDefeito,
					:Marca,
					:Linha,
					:Empresa,
					:PecaCausadora,
					:IdFalha,
					:Exportacao,
					:ExtensaoGarantia,
					:KmPickup,
					:KmGuincho,
					:PesoVeiculo,
					:Nf1,
					:Nf2,
					:DtaNf,
					:DtaReparoAnt,
					:KmReparoAnt,
					:Motor,
					:DtaInspEntrega,
					:AutorizaGoodwill)";

            // Execute returns the count of affected rows, and only a count above zero gives the
            // success text. Database errors here are not caught, unlike in update and delete, so
            // they reach the caller unchanged.
            if (DbContext.Execute(sql, registroIdModel, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroScaDadosGarantiaReclamacao2(ScaDadosGarantiaReclamacao2CodModel registro, ScaDadosGarantiaReclamacao2BaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Codes are resolved the same way as on insert, so an update may change the defect
            // group or failure through a new code.
            var registroIdModel = AtualizaId(registro, transaction);

            // The update model joins the new values with the identifier. It must expose
            // OriginalIdGarantiaReclama2, which the WHERE clause binds, apart from
            // IdGarantiaReclama2, which the SET list binds.
            var registroUpdateModel = new ScaDadosGarantiaReclamacao2UpdateModel(registroIdModel, identificadorRegistro);
            // Because ID_GARANTIA_RECLAMA_2 is also in the SET list, an update can move a row to a
            // new key. The row is still found by its old key through OriginalIdGarantiaReclama2.
            string sql = @"UPDATE SCA_DADOS_GARANTIA_RECLAMACAO2 SET 
						ID_GARANTIA_RECLAMA_2 = :IdGarantiaReclama2,
						ID_GARANTIA = :IdGarantia,
						ID_GRUPO_DEFEITO = :IdGrupoDefeito,
						MARCA = :Marca,
						LINHA = :Linha,
						EMPRESA = :Empresa,
						PECA_CAUSADORA = :PecaCausadora,
						ID_FALHA = :IdFalha,
						EXPORTACAO = :Exportacao,
						EXTENSAO_GARANTIA = :ExtensaoGarantia,
						KM_PICKUP = :KmPickup,
						KM_GUINCHO = :KmGuincho,
						PESO_VEICULO = :PesoVeiculo,
						NF1 = :Nf1,
						NF2 = :Nf2,
						DTA_NF = :DtaNf,
						DTA_REPARO_ANT = :DtaReparoAnt,
						KM_REPARO_ANT = :KmReparoAnt,
						MOTOR = :Motor,
						DTA_INSP_ENTREGA = :DtaInspEntrega,
						AUTORIZA_GOODWILL = :AutorizaGoodwill
					WHERE
						ID_GARANTIA_RECLAMA_2 = :OriginalIdGarantiaReclama2";

            try
            {
                // A key that matches no row is not an error: it gives the "Nenhum registro" text.
                if (DbContext.Execute(sql, registroUpdateModel, transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception ex)
            {
                // Any database error is rethrown as BeltaroException with status 412, with the
                // full text of the inner exception appended to the message.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_DADOS_GARANTIA_RECLAMACAO2'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", "", null, 412);
            }
        }

        /// <summary>
        /// Deletes by this table's own key only, never by IdGarantia.
        /// </summary>
        public string ExcluiRegistroScaDadosGarantiaReclamacao2(long IdGarantiaReclama2, IDbTransaction transaction = null)
        {
            string sql = "DELETE FROM SCA_DADOS_GARANTIA_RECLAMACAO2 WHERE ID_GARANTIA_RECLAMA_2 = :IdGarantiaReclama2";
            try
            {
                // The model instance only carries IdGarantiaReclama2 to bind :IdGarantiaReclama2.
                // Its other properties are not referenced by the SQL.
                var rowsAffected = DbContext.Execute(sql, new ScaDadosGarantiaReclamacao2Model { IdGarantiaReclama2 = IdGarantiaReclama2 }, transaction);
                // The message embeds the count, so one deleted row gives "1 registro(s)
                // excluído(s) com sucesso".
                if (rowsAffected > 0)
                    return $"{rowsAffected.ToString()} registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                // Uses the BeltaroException overload that takes a StackTrace, passed here as null,
                // with the same 412 status as update. The full text of the inner exception is
                // appended to the message.
                throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_DADOS_GARANTIA_RECLAMACAO2'.{ex.ToString()}", (System.Diagnostics.StackTrace)null, 412);
            }
        }
    }
    #endregion
}
