/*
 * Reads, inserts, updates and deletes OFI_RECALL rows, keyed by company and campaign, and looks up
 * the campaigns tied to a chassis through OFI_RECALL_VEICULO. Each write method first runs its
 * statement through the database context. It then records a change log through the shared
 * FuncoesGerais instance, passing the row before and after. Update and delete first read the
 * current row with the common select so the log holds the prior state. GetSelectString supplies
 * the column list and callers append their own where clause. ConsultaRecall builds its query piece
 * by piece, adding filters according to the brand of the dealer loaded through GerRevendaModulo.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Módulo responsável pelas informações de Recall.
    /// </summary>
    public class OfiRecallModulo : BaseModulo
    {
        /// <summary>
        /// Shared by the insert, update and delete methods to write the change log; each module
        /// object holds its own instance.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Forma selecão básica do OfiRecall.
        /// </summary>
        /// <returns></returns>
        private string GetSelectString()
        {
            // Each alias matches an OfiRecallModel property name, so the list reader can fill the
            // model. The text has no where clause, and callers append one that starts with a
            // space.
            string qry = "select EMPRESA as Empresa,\n" +
                            "CAMPANHA as Campanha,\n" +
                            "CHASSI_INICIAL as ChassiInicial,\n" +
                            "CHASSI_FINAL as ChassiFinal,\n" +
                            "DES_RECALL as DesRecall,\n" +
                            "MODELO as Modelo,\n" +
                            "ANO_FABRICACAO as AnoFabricacao,\n" +
                            "ANO_MODELO as AnoModelo,\n" +
                            "TIPO_CAMPANHA as TipoCampanha,\n" +
                            "ITEM_ESTOQUE as ItemEstoque,\n" +
                            "COD_OPERACAO as CodOperacao,\n" +
                            "DTA_INICIO as DataInicio,\n" +
                            "DTA_FIM as DataFim,\n" +
                            "EXCLUIDO as Excluido,\n" +
                            "ENVIADO_DENATRAN as EnviadoDenatran,\n" +
                            "CAUSA as Causa\n" +
                       " from OFI_RECALL ";

            return qry;
        }

        /// <summary>
        /// Obtém a lista das campanhas de recall de uma revenda.
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <returns>Retorna uma lista contendo as campanhas da revenda informada.</returns>
        public List<OfiRecallModel> GetOfiRecall(int empresa)
        {
            // Rows whose EXCLUIDO is set are hidden, so a recall flagged as excluded drops out of
            // this list while staying in the table. The integer company code is written straight
            // into the SQL text rather than bound.
            string qry = GetSelectString() + $" where EMPRESA = {empresa} and EXCLUIDO is null order by CAMPANHA";
            return ((IMelveLinDbContext)DbContext).ObterLista<OfiRecallModel>(qry);
        }

        /// <summary>
        /// Verifica se existe um recall no banco, de acordo com os parâmetros informados.
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="campanha">Código da recall</param>
        /// <returns>Retorna <c>true</c> caso o recall exista, de acordo com os campos informados.</returns>
        public bool VerificaBanco(int empresa, string campanha)
        {
            // Checks the same company and campaign pair that the update and delete statements use
            // to locate a row.
            return ExisteRegistro("OFI_RECALL", $"EMPRESA = :Empresa and CAMPANHA = :Campanha", new { Empresa = empresa, Campanha = campanha });
        }

        /// <summary>
        /// Insere dados na tabela OFI_RECALL de acordo com os parâmetros informados no modelo OfiRecallModel.
        /// </summary>
        /// <param name="model">Modelo OfiRecallModel que contém os dados necessários para realizar uma inserção no banco.</param>
        public void PostOfiRecall(OfiRecallModel model)
        {
            // The bind names match OfiRecallModel properties, so the model itself serves as the
            // parameter object. EXCLUIDO comes from the model too, so a row inserted with it set
            // never shows in GetOfiRecall.
            string qry = "insert into OFI_RECALL (EMPRESA, CAMPANHA, CHASSI_INICIAL, CHASSI_FINAL, DES_RECALL, MODELO,\n" +
                            "ANO_FABRICACAO, ANO_MODELO, TIPO_CAMPANHA, ITEM_ESTOQUE, COD_OPERACAO, DTA_INICIO, DTA_FIM,\n" +
                            "EXCLUIDO, ENVIADO_DENATRAN, CAUSA)\n" +
                        "values (:Empresa, :Campanha, :ChassiInicial, :ChassiFinal, :DesRecall, :Modelo, :AnoFabricacao,\n" +
                            ":AnoModelo, :TipoCampanha, :ItemEstoque, :CodOperacao, :DataInicio, :DataFim, :Excluido,\n" +
                            ":EnviadoDenatran, :Causa)";

            ((IMelveLinDbContext)DbContext).Execute(qry, model);

            // The log is written only after Execute returns, with type "I", revenda fixed at 1 and
            // key "empresa-campanha". For example, company 3 and campaign "R12" give "3-R12". The
            // same model is passed as both before and after because no earlier row exists.
            _funcoesGerais.GravaLogAlteracao(
                empresa: model.Empresa,
                revenda: 1,
                tipoAlteracao: "I",
                tabela: "OFI_RECALL",
                chave: $"{model.Empresa}-{model.Campanha}",
                objAnterior: model,
                objAtual: model);
        }

        /// <summary>
        /// Altera os dados de um recall.
        /// </summary>
        /// <param name="model">Modelo OfiRecallModel que contém os dados que serão alterados.</param>
        /// <param name="empresa">Código da empresa do recall que será alterado</param>
        /// <param name="campanha">Código da campanha do recall que será alterado</param>
        public void PutOfiRecall(OfiRecallModel model, int empresa, string campanha)
        {
            // Carries the new values plus EmpresaOld and CampanhaOld, which name the row as it is
            // now, so the campaign code itself can be renamed. model.Empresa is absent, and
            // EMPRESA is never changed by the update.
            var parametros = new
            {
                model.Campanha,
                model.ChassiInicial,
                model.ChassiFinal,
                model.DesRecall,
                model.Modelo,
                model.AnoFabricacao,
                model.AnoModelo,
                model.TipoCampanha,
                model.ItemEstoque,
                model.CodOperacao,
                model.DataInicio,
                model.DataFim,
                model.Excluido,
                model.EnviadoDenatran,
                model.Causa,
                EmpresaOld = empresa,
                CampanhaOld = campanha
            };

            // Must run before the update. If the campaign is renamed, a read made afterwards would
            // no longer find the row under CampanhaOld, and the log would lose the prior state.
            var ofiRecallOld = ((IMelveLinDbContext)DbContext).Obter<OfiRecallModel>(GetSelectString() + " where EMPRESA = :EmpresaOld and CAMPANHA = :CampanhaOld", parametros);

            // The where clause uses the old key pair. The affected-row count is not checked, so
            // the log below is written whether or not a row matched.
            string qry = "update OFI_RECALL set\n" +
                                                "CAMPANHA = :Campanha,\n" +
                                                "CHASSI_INICIAL = :ChassiInicial,\n" +
                                                "CHASSI_FINAL = :ChassiFinal,\n" +
                                                "DES_RECALL = :DesRecall,\n" +
                                                "MODELO = :Modelo,\n" +
                                                "ANO_FABRICACAO = :AnoFabricacao,\n" +
                                                "ANO_MODELO = :AnoModelo,\n" +
                                                "TIPO_CAMPANHA = :TipoCampanha,\n" +
                                                "ITEM_ESTOQUE = :ItemEstoque,\n" +
                                                "COD_OPERACAO = :CodOperacao,\n" +
                                                "DTA_INICIO = :DataInicio,\n" +
                                                "DTA_FIM = :DataFim,\n" +
                                                "EXCLUIDO = :Excluido,\n" +
                                                "ENVIADO_DENATRAN = :EnviadoDenatran,\n" +
                                                "CAUSA = :Causa\n" +
                                        "where\n" +
                                                "EMPRESA = :EmpresaOld and\n" +
                                                "CAMPANHA = :CampanhaOld";

            ((IMelveLinDbContext)DbContext).Execute(qry, parametros);

            // The key is built from the new values on the model, not from the arguments used to
            // find the row. Renaming "R12" to "R13" for company 3 therefore logs the key "3-R13".
            _funcoesGerais.GravaLogAlteracao(
                empresa: model.Empresa,
                revenda: 1,
                tipoAlteracao: "A",
                tabela: "OFI_RECALL",
                chave: $"{model.Empresa}-{model.Campanha}",
                objAnterior: ofiRecallOld,
                objAtual: model);
        }

        /// <summary>
        /// Exclui um recall de acordo com os parâmetros informados.
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="campanha">Código da campanha</param>
        public void DeleteOfiRecall(int empresa, string campanha)
        {
            // One parameter object serves both the read and the delete, so both target the same
            // row.
            var parametros = new
            {
                Empresa = empresa,
                Campanha = campanha
            };

            // Snapshot taken before the delete, since the row is gone afterwards and the log needs
            // its last contents.
            var ofiRecallOld = ((IMelveLinDbContext)DbContext).Obter<OfiRecallModel>(GetSelectString() + " where EMPRESA = :Empresa and CAMPANHA = :Campanha", parametros);

            // Removes the row physically, unlike the EXCLUIDO flag that GetOfiRecall filters on.
            string qry = "delete from OFI_RECALL where EMPRESA = :Empresa and CAMPANHA = :Campanha";
            ((IMelveLinDbContext)DbContext).Execute(qry, parametros);

            // Logged as type "E" with the key taken from the arguments, and the pre-delete
            // snapshot passed as both before and after.
            _funcoesGerais.GravaLogAlteracao(
                empresa: empresa,
                revenda: 1,
                tipoAlteracao: "E",
                tabela: "OFI_RECALL",
                chave: $"{empresa}-{campanha}",
                objAnterior: ofiRecallOld,
                objAtual: ofiRecallOld);
        }

        /// <summary>
        /// Consulta campanhas de recall para o chassi informado.
        /// </summary>
        /// <param name="pChassi">Chassi</param>
        /// <returns>Retorna uma lista de <see cref="TipoGenericoModel"/></returns>
        public List<TipoGenericoModel> ObterCampanhasAtivas(string pChassi)
        {
            // The inner join returns only campaigns that have a vehicle row for this chassis,
            // across every company. Nothing filters on EXCLUIDO or ORV.DATA, so excluded campaigns
            // and rows already marked done are included as well. The Codigo and Descricao aliases
            // fill TipoGenericoModel.
            string qry = @"
                        select 
                            RE.CAMPANHA Codigo, 
                            RE.DES_RECALL Descricao
                        from OFI_RECALL RE 
                        inner join OFI_RECALL_VEICULO ORV on 
                            ORV.EMPRESA = RE.EMPRESA 
                        and ORV.CAMPANHA = RE.CAMPANHA
                        where ORV.CHASSI = :Chassi
                        ";
            return DbContext.ObterLista<TipoGenericoModel>(qry, new { Chassi = pChassi });
        }

        /// <summary>
        /// Consulta ofiRecalls para o chassi informado simplificado.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="chassi">Chassi</param>
        /// <returns>Retorna uma lista de <see cref="RetornaRecallVeiculoSimplificadoModel"/></returns>
        public List<RetornaRecallVeiculoSimplificadoModel> RetornaRecallVeiculoSimplificado(int empresa, int revenda, string chassi)
        {
            // Keeps only open items for the chassis at this company and dealer: the campaign is
            // not excluded and the vehicle row's DATA is still null. DATA and USUARIO_BAIXA are
            // the columns that AtualizaDataUsuarioRecallVeiculo sets. Unlike ConsultaRecall, this
            // query always filters by revenda.
            string qry = @"Select 
	                ORV.CHASSI Chassi, 
	                ORV.DATA Data, 
	                ORV.USUARIO_BAIXA UsuarioBaixa, 
	                ORC.CAMPANHA Campanha, 
	                ORC.EXCLUIDO Excluido
                from OFI_RECALL_VEICULO ORV, OFI_RECALL ORC where ORV.EMPRESA = :empresa and ORV.REVENDA = :revenda
	                and ORV.CHASSI = :chassi
	                and ORV.EMPRESA = ORC.EMPRESA and 
	                ORC.EXCLUIDO IS NULL and 
                    ORV.DATA IS NULL and ORV.CAMPANHA = ORC.CAMPANHA ";

            return DbContext.ObterLista<RetornaRecallVeiculoSimplificadoModel>(qry, new
            {
                empresa,
                revenda,
                chassi
            });
        }

        /// <summary>
        /// Consulta ofiRecalls para o chassi informado.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="chassi">Chassi</param>
        /// <returns>Retorna um <see cref="MostraRecallModel"/></returns>
        public MostraRecallModel ConsultaRecall(int empresa, int revenda, string chassi)
        {
            // Loads the dealer for this company and revenda; only its Marca value is read below to
            // shape the query and the result.
            var gerRevendaModulo = new GerRevendaModulo(empresa, revenda);

            // The base text stops at the company filter, and the remaining conditions are appended
            // after the brand checks.
            string qry = @"select    
                           ORV.CHASSI Chassi, 
                           ORV.DATA Data, 
                           ORV.USUARIO_BAIXA UsuarioBaixa, 
                           ORC.CAMPANHA Campanha, 
                           ORC.DES_RECALL DesRecall, 
                           ORC.DTA_INICIO DtaInicio, 
                           ORC.DTA_FIM DtaFim, 
                           ORC.EXCLUIDO Excluido, 
                           ORV.KIT_FABRICA KitFabrica 
                   from    OFI_RECALL_VEICULO ORV,
                           OFI_RECALL ORC 
                  where    ORV.EMPRESA = :empresa ";

            // Only the TOYO brand limits rows to this dealer; for other brands, vehicle rows from
            // every dealer of the company are returned. The revenda value is bound in every case.
            if (gerRevendaModulo.Marca == "TOYO" )
            {
                qry = qry + " and ORV.REVENDA = :revenda ";
            }

            // These three brands see only pending rows, where DATA is null. Other brands, TOYO
            // included, also get rows already carried out, with their Data and UsuarioBaixa
            // filled.
            if(gerRevendaModulo.Marca == "RALRETOR" ||
                gerRevendaModulo.Marca == "CHRY" ||
                gerRevendaModulo.Marca == "JEEP"
                )
            {
                qry = qry + "   and    ORV.DATA IS NULL ";
            }

            // Each fragment begins with a space and "and", so the pieces join validly in any
            // combination. For example, a CHRY dealer yields the company filter, then "DATA IS
            // NULL", then this join and chassis filter.
            qry = qry + @"  and    ORV.EMPRESA = ORC.EMPRESA
                    and    ORC.EXCLUIDO IS NULL
                    and    ORV.CHASSI = :chassi
                    and    ORV.CAMPANHA = ORC.CAMPANHA
                  order by ORC.CAMPANHA, ORV.CHASSI ";
            // CkbDesabilitaMsgVisible is true only for the TOYO brand, which is the same case
            // where the query was limited to one dealer.
            var mostraRecallModel = new MostraRecallModel()
            {
                RecallLista = DbContext.ObterLista<RecallModel>(qry, new
                {
                    empresa,
                    revenda,
                    chassi
                }), CkbDesabilitaMsgVisible = gerRevendaModulo.Marca == "TOYO"
            };

            return mostraRecallModel;
        }

    }
}
