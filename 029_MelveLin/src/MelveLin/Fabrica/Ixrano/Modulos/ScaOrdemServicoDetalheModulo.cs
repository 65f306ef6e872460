/*
 * Reads and writes rows of SCA_ORDEM_SERVICO_DETALHE through the base module's DbContext, and
 * answers two checklist questions against the OFI_* tables for one order identified by Empresa,
 * Revenda, Contato and NroOs. Callers work with a model that carries the type code
 * CodTipoOrdemServico. Reads turn the stored id into that code with a LEFT JOIN to
 * SCA_CAD_TIPO_ORDEM_SERVICO. Create and update turn the code back into IdTipoOrdemServico through
 * a ScaCadTipoOrdemServicoModulo that shares this module's DbContext. Each method passes its
 * optional transaction to its DbContext calls, so a caller can group several of them, and the
 * write methods report their outcome as a status string rather than a row count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaOrdemServicoDetalheModulo : BaseModulo
    {
        /// <summary>
        /// Helper used for two jobs: the shallow copy into the id-based model that write queries
        /// bind, and the next-number lookup that assigns new keys.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// Built in the constructor from this instance's DbContext, so type-code lookups run on the
        /// same context and accept the same transaction as the main query.
        /// </summary>
        private readonly ScaCadTipoOrdemServicoModulo moduloCadTipoOrdemServico;
        /// <summary>
        /// Delegates with a null context. The type-lookup module is still built from the DbContext
        /// property, not from the constructor argument.
        /// </summary>
        public ScaOrdemServicoDetalheModulo() : this(null) { }

        public ScaOrdemServicoDetalheModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            funcoesGerais = new FuncoesGerais();
            // Uses the DbContext property set by BaseModulo rather than the raw parameter, so both
            // modules end up holding whatever context the base chose.
            moduloCadTipoOrdemServico = new ScaCadTipoOrdemServicoModulo(DbContext);
        }

        /// <summary>
        /// Returns every row, with no filter. Because the join is LEFT, rows with no type or an
        /// unmatched type id still appear, with CodTipoOrdemServico null.
        /// </summary>
        public List<ScaOrdemServicoDetalheCodModel> ObterListaScaOrdemServicoDetalhe(IDbTransaction transaction = null)
        {
            var query = @"SELECT SOSD.ID_OS_DETALHE IdOsDetalhe,
                               SOSD.EMPRESA Empresa,
                               SOSD.REVENDA Revenda,
                               SOSD.CONTATO Contato,
                               SOSD.NRO_OS NroOs,
                               SCTOS.COD_TIPO_ORDEM_SERVICO CodTipoOrdemServico,
							   SOSD.IXRANO_ASSISTANCE IxranoAssistance,
                               SOSD.ALOCAR_CHECKLIST AlocarChecklist
                          FROM SCA_ORDEM_SERVICO_DETALHE SOSD
                          LEFT JOIN SCA_CAD_TIPO_ORDEM_SERVICO SCTOS ON (SCTOS.ID_TIPO_ORDEM_SERVICO = SOSD.ID_TIPO_ORDEM_SERVICO)";

            return DbContext.ObterLista<ScaOrdemServicoDetalheCodModel>(query, new { }, transaction);
        }

        /// <summary>
        /// Looks up one row by its surrogate key. Only IdOsDetalhe from identificadorRegistro is
        /// bound into the query.
        /// </summary>
        public ScaOrdemServicoDetalheCodModel ObterRegistroScaOrdemServicoDetalhe(ScaOrdemServicoDetalheBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"SELECT SOSD.ID_OS_DETALHE IdOsDetalhe,
                               SOSD.EMPRESA Empresa,
                               SOSD.REVENDA Revenda,
                               SOSD.CONTATO Contato,
                               SOSD.NRO_OS NroOs,
                               SCTOS.COD_TIPO_ORDEM_SERVICO CodTipoOrdemServico,
							   SOSD.IXRANO_ASSISTANCE IxranoAssistance,
                               SOSD.ALOCAR_CHECKLIST AlocarChecklist
                          FROM SCA_ORDEM_SERVICO_DETALHE SOSD
                          LEFT JOIN SCA_CAD_TIPO_ORDEM_SERVICO SCTOS ON (SCTOS.ID_TIPO_ORDEM_SERVICO = SOSD.ID_TIPO_ORDEM_SERVICO)
                         WHERE SOSD.ID_OS_DETALHE = :IdOsDetalhe";

            return DbContext.Obter<ScaOrdemServicoDetalheCodModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Same projection as the id lookup, but the row is found by the four-column natural key.
        /// The request's properties bind to the parameters by name.
        /// </summary>
        public ScaOrdemServicoDetalheCodModel ObterRegistroScaOrdemServicoDetalhe(ScaOrdemServicoDetalheIdRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"SELECT SOSD.ID_OS_DETALHE IdOsDetalhe,
                               SOSD.EMPRESA Empresa,
                               SOSD.REVENDA Revenda,
                               SOSD.CONTATO Contato,
                               SOSD.NRO_OS NroOs,
                               SCTOS.COD_TIPO_ORDEM_SERVICO CodTipoOrdemServico,
							   SOSD.IXRANO_ASSISTANCE IxranoAssistance,
                               SOSD.ALOCAR_CHECKLIST AlocarChecklist
                          FROM SCA_ORDEM_SERVICO_DETALHE SOSD
                          LEFT JOIN SCA_CAD_TIPO_ORDEM_SERVICO SCTOS ON (SCTOS.ID_TIPO_ORDEM_SERVICO = SOSD.ID_TIPO_ORDEM_SERVICO)
				         WHERE SOSD.EMPRESA = :Empresa
                           AND SOSD.REVENDA = :Revenda
                           AND SOSD.CONTATO = :Contato
                           AND SOSD.NRO_OS = :NroOs";

            return DbContext.Obter<ScaOrdemServicoDetalheCodModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts one row with a freshly assigned IdOsDetalhe and returns a message saying whether
        /// anything was written. Errors are not wrapped here, unlike update and delete.
        /// </summary>
        public string CriaRegistroScaOrdemServicoDetalhe(ScaOrdemServicoDetalheCodModel registro, IDbTransaction transaction = null)
        {
            // The copy is the object the INSERT binds. It carries IdTipoOrdemServico, which the
            // caller's code-based model does not expose.
            var objetoRecebido = funcoesGerais.CopiaSuperficial<ScaOrdemServicoDetalheIdModel>(registro);

            // When the code is null or empty, no lookup runs, and IdTipoOrdemServico keeps
            // whatever value the copy left.
            if (!string.IsNullOrEmpty(registro.CodTipoOrdemServico))
            {
                objetoRecebido.IdTipoOrdemServico = moduloCadTipoOrdemServico.ObterRegistroScaCadTipoOrdemServicoCod(new ScaCadTipoOrdemServicoCodModel { CodTipoOrdemServico = registro.CodTipoOrdemServico }, transaction).IdTipoOrdemServico;
            }

            var query = @"INSERT INTO SCA_ORDEM_SERVICO_DETALHE (ID_OS_DETALHE,
                                                               EMPRESA,
                                                               REVENDA,
                                                               CONTATO,
                                                               NRO_OS,
                                                               ID_TIPO_ORDEM_SERVICO,
                                                               IXRANO_ASSISTANCE,
                                                               ALOCAR_CHECKLIST)
                                                       VALUES (:IdOsDetalhe,
                                                               :Empresa,
                                                               :Revenda,
                                                               :Contato,
                                                               :NroOs,
                                                               :IdTipoOrdemServico,
                                                               :IxranoAssistance,
                                                               :AlocarChecklist)";

            // Assigned after the copy, so any IdOsDetalhe the caller supplied is replaced. This
            // lookup is not given the transaction, unlike the Execute that follows.
            objetoRecebido.IdOsDetalhe = funcoesGerais.BuscaProximoNumero(registro.Empresa,
                                                                          registro.Empresa, "SCA_ORDEM_SERVICO_DETALHE", "ID_OS_DETALHE", 1);

            // Execute returns the affected-row count, so a single successful insert gives 1 and
            // the success message.
            if (DbContext.Execute(query, objetoRecebido, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// registro holds the new values and identificadorRegistro locates the existing row. The
        /// SET also writes ID_OS_DETALHE from registro, so the key itself can change. For example,
        /// original id 7 with registro.IdOsDetalhe 9 moves the row to 9.
        /// </summary>
        public string AlteraRegistroScaOrdemServicoDetalhe(ScaOrdemServicoDetalheCodModel registro, ScaOrdemServicoDetalheBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Same copy and code-to-id resolution as the insert path. These steps run outside the
            // try, so a failing type lookup propagates as-is instead of as BeltaroException.
            var objetoRecebido = funcoesGerais.CopiaSuperficial<ScaOrdemServicoDetalheIdModel>(registro);

            if (!string.IsNullOrEmpty(registro.CodTipoOrdemServico))
            {
                objetoRecebido.IdTipoOrdemServico = moduloCadTipoOrdemServico.ObterRegistroScaCadTipoOrdemServicoCod(new ScaCadTipoOrdemServicoCodModel { CodTipoOrdemServico = registro.CodTipoOrdemServico }, transaction).IdTipoOrdemServico;
            }

            var query = @"UPDATE SCA_ORDEM_SERVICO_DETALHE SET ID_OS_DETALHE = :IdOsDetalhe,
                                                             EMPRESA = :Empresa,
                                                             REVENDA = :Revenda,
                                                             CONTATO = :Contato,
                                                             NRO_OS = :NroOs,
                                                             ID_TIPO_ORDEM_SERVICO = :IdTipoOrdemServico,
                                                             IXRANO_ASSISTANCE = :IxranoAssistance,
                                                             ALOCAR_CHECKLIST =  :AlocarChecklist
                         WHERE ID_OS_DETALHE = :OriginalIdOsDetalhe";

            try
            {
                // The combined update model supplies the new values and the :OriginalIdOsDetalhe
                // that the WHERE clause matches on. Zero matched rows gives a message, not an
                // exception.
                if (DbContext.Execute(query, new ScaOrdemServicoDetalheUpdateModel(objetoRecebido, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                // Any database error is rethrown with the full original exception text appended
                // and code 412. The hint about table use or foreign keys is a generic suggestion,
                // not derived from ex.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_ORDEM_SERVICO_DETALHE'." +
                                        "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Deletes by surrogate key only. A missing id returns a message rather than throwing.
        /// </summary>
        public string ExcluiRegistroScaOrdemServicoDetalhe(long IdOsDetalhe, IDbTransaction transaction = null)
        {
            var query = @"DELETE FROM SCA_ORDEM_SERVICO_DETALHE
                         WHERE ID_OS_DETALHE = :IdOsDetalhe";
            try
            {
                // The model instance only carries IdOsDetalhe into the :IdOsDetalhe parameter. The
                // count is kept so it can be reported in the result text.
                int linhasAfetadas = DbContext.Execute(query, new ScaOrdemServicoDetalheModel() { IdOsDetalhe = IdOsDetalhe }, transaction);
                if (linhasAfetadas > 0)
                {
                    return linhasAfetadas.ToString() + "registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
            {
                // Uses a different BeltaroException overload from the update methods, with no
                // empty-string argument, but keeps the same 412 code.
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_ORDEM_SERVICO_DETALHE'." + ex.ToString(), null, 412);
            }
        }

        /// <summary>
        /// Changes only ALOCAR_CHECKLIST, matched by the natural key rather than by IdOsDetalhe.
        /// Every row sharing those four values is updated, and any count above zero reports
        /// success.
        /// </summary>
        public string AlteraRegistroScaOrdemServicoDetalheAlocarChecklist(ScaOrdemServicoDetalheAlocarCheckListRequest request, IDbTransaction transaction = null)
        {
            var query = @"UPDATE SCA_ORDEM_SERVICO_DETALHE SET ALOCAR_CHECKLIST = :AlocarChecklist
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND CONTATO = :Contato
                           AND NRO_OS = :NroOs";

            try
            {
                // The anonymous object binds exactly the five parameters the statement names.
                if (DbContext.Execute(query, new { request.Empresa, request.Revenda, request.Contato, request.NroOs, request.AlocarChecklist }, transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_ORDEM_SERVICO_DETALHE'." +
                                        "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Returns the lowest NRO_SOLICITACAO among the order's solicitations that request a
        /// service in the category described 'CHECKLIST', or 0 when there is none. For example,
        /// matching solicitations 3 and 5 yield 3. The OFI_ATENDIMENTO join adds no columns; it
        /// only requires an attendance row for the same Empresa, Revenda and Contato.
        /// </summary>
        public int TemServicoCheckListNaOS(ScaOrdemServicoDetalheIdRequest request, IDbTransaction transaction = null)
        {
            var query = @"select min(os.NRO_SOLICITACAO)
                              from OFI_ORDEM_SERVICO oos
                             inner join OFI_ATENDIMENTO oa on (oa.EMPRESA = oos.EMPRESA
                                                           and oa.REVENDA = oos.REVENDA
                                                           and oa.CONTATO = oos.CONTATO)                           
                             inner join OFI_SOLICITACAO os on (os.EMPRESA = oos.EMPRESA
                                                           and os.REVENDA = oos.REVENDA
                                                           and os.CONTATO = oos.CONTATO)                              
                             inner join OFI_SERVICO_SOLICITADO oss on (oss.EMPRESA = os.EMPRESA
                                                                   and oss.REVENDA = os.REVENDA
                                                                   and oss.CONTATO = os.CONTATO
                                                                   and oss.NRO_SOLICITACAO = os.NRO_SOLICITACAO)
                             inner join OFI_SERVICO oserv on (oserv.EMPRESA = oss.EMPRESA
                                                          and oserv.SERVICO = oss.SERVICO)
                             inner join OFI_CATEGORIA_SERVICO ocs on (ocs.EMPRESA = oserv.EMPRESA
                                                                  and ocs.CATEGORIA_SERVICO = oserv.CATEGORIA_SERVICO)
                             where oos.EMPRESA = :Empresa
                               and oos.REVENDA = :Revenda
                               and oos.CONTATO = :Contato
                               and oos.NRO_OS = :NroOs
                               and ocs.DES_CATEGORIA = 'CHECKLIST'";

            // MIN over no rows yields NULL, which reads as null through int? and becomes 0 on the
            // next line.
            var result = DbContext.ObterScalar<int?>(query, new { request.Empresa, request.Revenda, request.Contato, request.NroOs }, transaction);

            var valor = result.GetValueOrDefault(0);

            // Clamps negative results to 0, so the caller always gets zero or a positive
            // solicitation number.
            return valor >= 0 ? valor : 0;
        }

        /// <summary>
        /// Finds the CHECKLIST-category service for the vehicle on this order. It follows the
        /// attendance's chassis to its follow-up record, that record's vehicle model, the model's
        /// service model, and finally the services of that service model. Descricao comes from the
        /// labour record's short description.
        /// </summary>
        public ScaOrdemServicoDetalheResult ObterServicoCheckList(ScaOrdemServicoDetalheIdRequest request, IDbTransaction transaction = null)
        {
            var query = @"select os.SERVICO Servico,
                                   os.UNIDADE_TEMPO UnidadeTempo,
                                   om.DES_RESUMIDA Descricao
                              from OFI_ORDEM_SERVICO oos
                             inner join OFI_ATENDIMENTO oa on (oa.EMPRESA = oos.EMPRESA
                                                           and oa.REVENDA = oos.REVENDA
                                                           and oa.CONTATO = oos.CONTATO)                           
                             inner join OFI_FICHA_SEGUIMENTO ofs on (ofs.CHASSI = oa.CHASSI)
                             inner join VEI_MODELO vm on (vm.EMPRESA = ofs.EMPRESA
                                                      and vm.MODELO = ofs.MODELO)
                             inner join OFI_SERVICO os on (os.EMPRESA = vm.EMPRESA
                                                       and os.MODELO_SERVICO = vm.MODELO_SERVICO)
                             inner join OFI_CATEGORIA_SERVICO ocs on (ocs.EMPRESA = os.EMPRESA
                                                                  and ocs.CATEGORIA_SERVICO = os.CATEGORIA_SERVICO)
                             inner join OFI_MAODEOBRA om on (om.EMPRESA = os.EMPRESA
                                                         and om.MAODEOBRA = os.MAODEOBRA)
                             where oos.EMPRESA = :Empresa
                               and oos.REVENDA = :Revenda
                               and oos.CONTATO = :Contato
                               and oos.NRO_OS = :NroOs
                               and ocs.DES_CATEGORIA = 'CHECKLIST'";

            // Reads a single result row through Obter, binding only the four natural-key values.
            return DbContext.Obter<ScaOrdemServicoDetalheResult>(query, new { request.Empresa, request.Revenda, request.Contato, request.NroOs }, transaction);
        }
    }
}
