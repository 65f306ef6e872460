/*
 * Reads, inserts, updates and deletes the "other expenses" rows of vehicles in
 * VEI_DESPESA_VEICULO, and builds a single-choice expense picker. Every write method follows the
 * same order: check permission 126, run ValidaAcoesOutrasDespesas against the row's key, run any
 * action-specific checks, snapshot the old row, execute inside a transaction, commit, then write a
 * change log entry. The validation reads one joined row from GetTabelasAuxiliares and turns each
 * rule into an exception. Queries grow by appending AND clauses to a base text, and their named
 * parameters are bound from the filter or model objects.
 */
using MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using System.Data.Common;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Database access goes through DbContext from BaseModulo. Every rule violation is raised as a
    /// BeltaroException with status code 412, so callers see failures as exceptions rather than as
    /// return values.
    /// </summary>
    public class VeiOutrasDespesasModulo : BaseModulo
    {
        /// <summary>
        /// Shared by all methods of this instance for permission checks (PermissaoFuncao) and
        /// change logging (GravaLogAlteracao).
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Builds a filtered list of expense rows joined to their vehicle, expense type, model,
        /// follow-up record and situation. It throws instead of returning an empty list when
        /// nothing matches.
        /// </summary>
        public List<VeiOutrasDespesasModel> ConsultaOutrasDespesas(ConsultaiOutrasDespesasFiltroModel filtro)
        {
            // The dates are only compared when both are given. A single bound leaves an open
            // range, for example only DataInicio gives every expense from that day on.
            if (filtro.DataInicio != null && filtro.DataFim != null)
            {
                if (DateTime.Compare(filtro.DataInicio.Value, filtro.DataFim.Value) > 0)
                {
                    throw new BeltaroException("A data inicial não pode ser maior que a data final.", statusCode: 412);
                }
            }

            // DataPSql needs the database kind, because the date filters below are written into
            // the SQL text as literals rather than bound as parameters.
            string banco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // From here on param is treated as a dictionary keyed by parameter name, as the Chassi
            // step below shows. Each ":Name" placeholder that is appended must therefore match a
            // key in it.
            ExpandoObject param = CNPUtils.GetExpandibleObject(filtro);

            // Comma joins act as inner joins, so an expense appears only when a matching row
            // exists in every listed table. That includes VEI_MODELO and OFI_FICHA_SEGUIMENTO,
            // even though VEI_MODELO contributes no column. The CASE turns the stored text type
            // into 0, 1 or 2, the same codes the Tipo filter and the write methods use.
            string commandText = @"SELECT VDV.EMPRESA Empresa,
                                       VDV.VEICULO Veiculo,
                                       VDV.DESPESA Despesa,
                                       VDV.DOCUMENTO Documento,
                                       VDV.CONTADOR Contador,
                                       VDV.DTA_DESPESA_VEICULO Data,
                                       VDV.VAL_DESPESA_VEICULO Valor,
                                       VDV.INDICE Indice,
                                       case VDV.TIPO
					                         when 'NF' then 0
					                         when 'OS' then 1
					                         when 'SF' then 2
					                      end Tipo,
                                       VDV.TIPO DescricaoTipo,
                                       VDV.COMPOE_CUSTO_CONTABIL CompoeCustoContabil,
	                                   VV.REVENDA_ORIGEM Revenda,
	                                   VS.LOCALIZACAO Localizacao,
	                                   VS.ACEITA_LANCAMENTO AceitaLancamento,
                                       VDV.OBSERVACAO Observacoes,
                                       VD.SINAL Sinal,
                                       VD.DES_DESPESA DesDespesa
                                  FROM VEI_DESPESA_VEICULO VDV,
                                       VEI_DESPESA VD,
	                                   VEI_VEICULO VV,
	                                   VEI_MODELO VM,
	                                   OFI_FICHA_SEGUIMENTO OFS,
	                                   VEI_SITUACAO VS
                                 WHERE VDV.EMPRESA = VV.EMPRESA
                                   AND VDV.VEICULO = VV.VEICULO
                                   AND VD.EMPRESA = VDV.EMPRESA
                                   AND VD.DESPESA = VDV.DESPESA
                                   AND VV.EMPRESA = VM.EMPRESA
                                   AND VV.MODELO = VM.MODELO
                                   AND VV.CHASSI = OFS.CHASSI
                                   AND VS.EMPRESA = VV.EMPRESA
                                   AND VS.SITUACAO = VV.SITUACAO";

            // The company/branch clause is always added here, unlike in ConsultaPlaca. The helper
            // returns both the clause text and a parameter object, and that object replaces param
            // so the clause's own parameters are bound.
            var result = CNPUtils.GetSqlInClauseEmpresaRevenda(filtro.EmpresaRevenda, "VV.EMPRESA", "VV.REVENDA_ORIGEM", param);
            commandText += $" AND ({result.Command})";
            param = result.Parameter;

            // Each optional filter adds its clause only when it is set. Null or empty values leave
            // that column unconstrained.
            if (!string.IsNullOrEmpty(filtro.Veiculo))
            {
                commandText += " AND VDV.VEICULO = :Veiculo";
            }
            if (!string.IsNullOrEmpty(filtro.Placa))
            {
                commandText += " AND OFS.PLACA = :Placa";
            }
            if (filtro.Despesa != null)
            {
                commandText += " AND VDV.DESPESA = :Despesa";
            }
            if (filtro.Documento != null)
            {
                commandText += " AND VDV.DOCUMENTO = :Documento";
            }
            if (filtro.Contador != null)
            {
                commandText += " AND VDV.CONTADOR = :Contador";

            }
            if (filtro.DataInicio != null)
            {
                commandText += " AND VDV.DTA_DESPESA_VEICULO >= " + CNPUtils.DataPSql(filtro.DataInicio.Value, banco);
            }
            if (filtro.DataFim != null)
            {
                commandText += " AND VDV.DTA_DESPESA_VEICULO <= " + CNPUtils.DataPSql(filtro.DataFim.Value, banco);
            }
            if (filtro.Indice != null)
            {
                commandText += " AND VDV.INDICE = :Indice";
            }
            // Maps the numeric type back to its stored code, mirroring the CASE in the SELECT. A
            // value other than 0, 1 or 2 adds no clause, so all types are returned.
            if (filtro.Tipo != null)
            {
                switch (filtro.Tipo)
                {
                    case 0:
                        commandText += " AND VDV.TIPO = 'NF'";
                        break;
                    case 1:
                        commandText += " AND VDV.TIPO = 'OS'";
                        break;
                    case 2:
                        commandText += " AND VDV.TIPO = 'SF'";
                        break;
                }
            }
            if (!string.IsNullOrEmpty(filtro.Chassi))
            {
                ((IDictionary<string, object>)param)["Chassi"] = "%" + filtro.Chassi + "%";
                commandText += " AND OFS.CHASSI LIKE :Chassi";
            }

            // Rows are grouped by company, branch and vehicle, and ordered by date within each
            // vehicle.
            commandText += " ORDER BY VDV.EMPRESA, VV.REVENDA_ORIGEM, VDV.VEICULO, VDV.DTA_DESPESA_VEICULO";

            var lstOutrasDespesas = DbContext.ObterLista<VeiOutrasDespesasModel>(commandText, param);

            if (lstOutrasDespesas.Count == 0)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", statusCode: 412);
            }

            return lstOutrasDespesas;
        }

        /// <summary>
        /// Looks up vehicles by plate and/or chassis, with model description, location and whether
        /// the situation accepts postings. It requires permission 126, the same one the write
        /// methods check.
        /// </summary>
        public List<ConsultaPlacaResultadoModel> ConsultaPlaca(ConsultaPlacaFiltroModel filtro)
        {
            if (!_funcoesGerais.PermissaoFuncao(filtro.Usuario, 126, null))
            {
                throw new BeltaroException("O usuário não possui permissão para realizar a manutenção das outras despesas de veículos", statusCode: 412);
            }

            string comando =
                @"SELECT VV.EMPRESA Empresa,
                                        VV.REVENDA_ORIGEM RevendaOrigem,
                                        VV.VEICULO Veiculo,
                                        VM.DES_MODELO DesModelo,
                                        VS.LOCALIZACAO Localizacao,
                                        VS.ACEITA_LANCAMENTO AceitaLancamento
                                   FROM VEI_VEICULO VV,
                                        VEI_MODELO VM,
                                        OFI_FICHA_SEGUIMENTO OFS,
                                        VEI_SITUACAO VS
                                  WHERE VV.EMPRESA = VM.EMPRESA
                                    AND VV.MODELO = VM.MODELO
                                    AND VV.CHASSI = OFS.CHASSI
                                    AND VS.EMPRESA = VV.EMPRESA
                                    AND VS.SITUACAO = VV.SITUACAO ";

            if (!string.IsNullOrEmpty(filtro.Placa))
            {
                comando += "AND OFS.PLACA = :Placa ";
            }
            if (!string.IsNullOrEmpty(filtro.Chassi))
            {
                // The wildcard is applied to the filter object itself, before param is built from
                // it. Moving this after GetExpandibleObject would bind the unwrapped chassis. The
                // caller's filter is left holding the wrapped value.
                filtro.Chassi = "%" + filtro.Chassi + "%";
                comando += "AND OFS.CHASSI LIKE :Chassi ";
            }
            ExpandoObject param = CNPUtils.GetExpandibleObject(filtro);
            // With a company/branch list, the helper's clause and parameters are used. Without
            // one, the search falls back to a single company bound from the filter's Empresa
            // value.
            if (!string.IsNullOrEmpty(filtro.EmpresaRevenda))
            {
                var result = CNPUtils.GetSqlInClauseEmpresaRevenda(filtro.EmpresaRevenda, "VV.EMPRESA", "VV.REVENDA_ORIGEM", param);
                comando += $" AND ({ result.Command})";
                param = result.Parameter;
            }
            else
            {
                comando += " AND VV.EMPRESA = :Empresa";
            }

            var lstRetorno = DbContext.ObterLista<ConsultaPlacaResultadoModel>(comando, param);

            if (lstRetorno.Count == 0)
            {
                // The message echoes the plate, which is empty when the search was by chassis
                // only.
                throw new BeltaroException("Veículo inexistente. [" + filtro.Placa + "]", statusCode: 412);
            }

            return lstRetorno;
        }

        /// <summary>
        /// Returns one row per vehicle for ValidaAcoesOutrasDespesas to check. The LEFT JOIN
        /// conditions test only the parameters and never VV's columns. So VEICULOAUX is non-null
        /// exactly when an expense row with this vehicle/document/counter key exists. PROPOSTA is
        /// non-null when a proposal for the vehicle and branch has situation 2 or 5.
        /// </summary>
        private IDictionary<string, object> GetTabelasAuxiliares(int empresa, int revenda, string veiculo, long documento, int contador)
        {
            string comando = @"SELECT VDV2.DTA_DESPESA_VEICULO,
                                        VS.ACEITA_LANCAMENTO,
                                        VS.LOCALIZACAO,
                                        VV.VEICULO,
                                        VDV2.VEICULO AS VEICULOAUX,
                                        VP.PROPOSTA
                                   FROM VEI_VEICULO VV, VEI_MODELO VM, VEI_SITUACAO VS
                              LEFT JOIN VEI_DESPESA_VEICULO VDV2 ON (VDV2.EMPRESA = :empresa AND VDV2.VEICULO = :veiculo AND VDV2.DOCUMENTO = :documento AND VDV2.CONTADOR = :contador)
                              LEFT JOIN VEI_PROPOSTA VP ON (VP.EMPRESA = :empresa AND VP.REVENDA = :revenda AND VP.VEICULO = :veiculo AND VP.SITUACAO in (2, 5))
                                  WHERE VV.EMPRESA = VM.EMPRESA
                                    AND VV.MODELO = VM.MODELO
                                    AND VS.EMPRESA = VV.EMPRESA
                                    AND VS.SITUACAO = VV.SITUACAO
                                    AND VV.EMPRESA = :empresa
                                    AND VV.VEICULO = :veiculo";

            // The anonymous object's lower-case names match the ":empresa"-style placeholders.
            // :empresa and :veiculo are used several times in the text.
            return DbContext.ToDictionary(comando, new { empresa = empresa, revenda = revenda, veiculo = veiculo, documento = documento, contador = contador });
        }

        /// <summary>
        /// Runs the shared pre-write rules, in order, for action 'I' (insert), 'A' (update) or 'D'
        /// (delete). The first rule that fails throws, so a later rule is never reached once an
        /// earlier one fails.
        /// </summary>
        private void ValidaAcoesOutrasDespesas(int empresa, int revenda, int usuario, string veiculo, long documento, int contador, char acao)
        {
            if (!acao.Equals('I') && !acao.Equals('A') && !acao.Equals('D'))
            {
                throw new BeltaroException("Ação inválida. Valores para o campo 'acao': I - Inserir,  A - Atualizar ou D - Deletar.", statusCode: 412);
            }

            // Existence is checked separately, before the auxiliary query, so a missing vehicle
            // gets its own message.
            if (!new VeiVeiculoModulo().ExisteVeiculo(empresa, veiculo))
            {
                throw new BeltaroException("Veículo inexistente!", statusCode: 412);
            }

            var result = GetTabelasAuxiliares(empresa, revenda, veiculo, documento, contador);

            // When the auxiliary query yields no row, every rule below is skipped.
            if (result != null)
            {
                // For insert, any non-empty VEICULOAUX means the key is already taken. For
                // example, document 500 with counter 1 already posted for this vehicle makes the
                // insert fail.
                if (acao.Equals('I') && (result["VEICULOAUX"] != null && !string.IsNullOrEmpty(result["VEICULOAUX"].ToString())))
                {
                    throw new BeltaroException("Já existe documento de despesa com o número informado para este veículo.", statusCode: 412);
                }

                // Update and delete need the row to exist. Here only null is tested, while the
                // insert check above also treats an empty value as absent.
                if (acao.Equals('A') || acao.Equals('D'))
                {
                    if (result["VEICULOAUX"] == null)
                    {
                        throw new BeltaroException("Não existe documento de despesa com o número informado para este veículo.", statusCode: 412);
                    }
                }

                // A missing flag is treated like "N", so the situation must explicitly accept
                // postings.
                if (result["ACEITA_LANCAMENTO"] == null || result["ACEITA_LANCAMENTO"].ToString().Equals("N"))
                {
                    throw new BeltaroException("Situação do veículo não permite lançamento de despesas.", statusCode: 412);
                }

                // Location "V" needs the extra permission 192 on top of 126.
                if (result["LOCALIZACAO"] != null && result["LOCALIZACAO"].ToString().Equals("V") && !_funcoesGerais.PermissaoFuncao(usuario, 192, null))
                {
                    throw new BeltaroException("Usuário não possui permissão para manutenção em veículos vendidos.", statusCode: 412);
                }

                // Location "E" is blocked only when the user lacks permission 646 and the
                // auxiliary row carries a proposal. A user holding 646 passes whether or not a
                // proposal exists.
                if (result["LOCALIZACAO"] != null && result["LOCALIZACAO"].ToString().Equals("E") && !_funcoesGerais.PermissaoFuncao(usuario, 646, null))
                {
                    if (result["PROPOSTA"] != null)
                    {
                        throw new BeltaroException("Veículo possui proposta com aprovação gerencial", statusCode: 412);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one expense row after validating its key with action 'I'. The model's properties
        /// supply every named parameter, and OPERACAO is always stored as NULL.
        /// </summary>
        public void PostOutrasDespesas(VeiOutrasDespesasModel model)
        {
            if (!_funcoesGerais.PermissaoFuncao(model.Usuario, 126, null))
            {
                throw new BeltaroException("O usuário não possui permissão para realizar a manutenção das outras despesas de veículos", statusCode: 412);
            }

            ValidaAcoesOutrasDespesas(model.Empresa, model.Revenda, model.Usuario, model.Veiculo, model.Documento, model.Contador, 'I');

            string comando = @"INSERT INTO VEI_DESPESA_VEICULO 
                                            (EMPRESA,
                                             VEICULO,
                                             DOCUMENTO,
                                             DESPESA,
                                             INDICE,
                                             TIPO,
                                             DTA_DESPESA_VEICULO,
                                             VAL_DESPESA_VEICULO,
                                             COMPOE_CUSTO_CONTABIL,
                                             OPERACAO,
                                             CONTADOR,
                                             OBSERVACAO)
                                      VALUES (:Empresa,
                                              :Veiculo,
                                              :Documento,
                                              :Despesa, 
                                              :Indice, ";

            // The type is written as a literal code ('NF', 'OS' or 'SF') instead of a bound value.
            // This keeps it in step with the CASE used when reading.
            switch (model.Tipo)
            {
                case 0:
                    comando += " 'NF', ";
                    break;
                case 1:
                    comando += " 'OS', ";
                    break;
                case 2:
                    comando += " 'SF', ";
                    break;
            }

            comando += @" :Data, 
                           :Valor, 
                           :CompoeCustoContabil, 
                           NULL, 
                           :Contador, 
                           :Observacoes)";

            // The insert runs in a transaction. The change log is written only after the commit,
            // with the new model as both the old and new value.
            DbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                DbContext.Execute(comando, model, transaction);
                DbContext.CommitTransaction();

                // The log key joins the four key fields with hyphens. For example, company 1,
                // vehicle "123", document 500 and counter 2 give "1-123-500-2".
                _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "VEI_DESPESA_VEICULO", $"{model.Empresa}-{model.Veiculo}-{model.Documento}-{model.Contador}", model, model);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Ocorreu um erro ao tentar inserir a nova despesa no banco de dados - " + e, statusCode: 412);
            }
        }

        /// <summary>
        /// Fetches a single expense by its full four-part key, with the type decoded to 0, 1 or 2.
        /// The update and delete methods use it as the "before" image for the change log.
        /// </summary>
        public VeiOutrasDespesasModel GetVeiOutrasDespesas(int empresa, string veiculo, long documento, int contador)
        {
            string comando = @"SELECT EMPRESA as Empresa,
                                        VEICULO as Veiculo,
                                        DOCUMENTO AS Documento,
                                        DESPESA as Despesa,
                                        INDICE AS Indice,
                                        case TIPO
					                                                when 'NF' then 0
					                                                when 'OS' then 1
					                                                when 'SF' then 2
					                                             end Tipo,
                                        DTA_DESPESA_VEICULO AS Data,
                                        VAL_DESPESA_VEICULO AS Valor,
                                        COMPOE_CUSTO_CONTABIL AS CompoeCustoContabil,
                                        OPERACAO AS Operacao,
                                        CONTADOR AS CONTADOR,
                                        OBSERVACAO AS Observacoes
                                FROM VEI_DESPESA_VEICULO 
                                WHERE EMPRESA = :empresa
                                   AND VEICULO = :veiculo
                                   AND DOCUMENTO = :documento
                                   AND CONTADOR = :contador";

            return DbContext.Obter<VeiOutrasDespesasModel>(comando, new { empresa = empresa, veiculo = veiculo, documento = documento, contador = contador });
        }

        /// <summary>
        /// Updates the row found by the original vehicle/document/counter key. It may move the row
        /// to the new key values taken from the model.
        /// </summary>
        public void PutOutrasDespesas(VeiOutrasDespesasModel model, string veiculoOriginal, long documentoOriginal, int contadorOriginal)
        {
            if (!_funcoesGerais.PermissaoFuncao(model.Usuario, 126, null))
            {
                throw new BeltaroException("O usuário não possui permissão para realizar a manutenção das outras despesas de veículos", statusCode: 412);
            }

            // Validation runs against the original key, so the 'A' existence rule checks the row
            // being replaced, not the target key.
            ValidaAcoesOutrasDespesas(model.Empresa, model.Revenda, model.Usuario, veiculoOriginal, documentoOriginal, contadorOriginal, 'A');

            // Read before the update so the log can record the values as they were.
            var dbModel = GetVeiOutrasDespesas(model.Empresa, veiculoOriginal, documentoOriginal, contadorOriginal);

            string comando = @"UPDATE VEI_DESPESA_VEICULO SET 
                                            EMPRESA = :Empresa, 
                                            VEICULO = :Veiculo, 
                                            DOCUMENTO = :Documento, 
                                            DESPESA = :Despesa,
                                            INDICE = :Indice, ";
            switch (model.Tipo)
            {
                case 0:
                    comando += " TIPO = 'NF', ";
                    break;
                case 1:
                    comando += " TIPO = 'OS', ";
                    break;
                case 2:
                    comando += " TIPO = 'SF', ";
                    break;
            }

            comando += @"DTA_DESPESA_VEICULO = :Data,
                           VAL_DESPESA_VEICULO = :Valor,
                           COMPOE_CUSTO_CONTABIL = :CompoeCustoContabil,
                           OPERACAO = NULL,
                           CONTADOR = :Contador,
                           OBSERVACAO = :Observacoes
                     WHERE EMPRESA = :Empresa
                       AND VEICULO = :veiculoOriginal
                       AND DOCUMENTO = :documentoOriginal
                       AND CONTADOR = :contadorOriginal";

            DbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                // An anonymous object is used because the original-key parameters are not
                // properties of the model. Its property names must match the placeholders exactly.
                DbContext.Execute(comando, new
                {
                    Empresa = model.Empresa,
                    Veiculo = model.Veiculo,
                    Documento = model.Documento,
                    Despesa = model.Despesa,
                    Indice = model.Indice,
                    Data = model.Data,
                    Valor = model.Valor,
                    CompoeCustoContabil = model.CompoeCustoContabil,
                    Contador = model.Contador,
                    Observacoes = model.Observacoes,
                    veiculoOriginal = veiculoOriginal,
                    documentoOriginal = documentoOriginal,
                    contadorOriginal = contadorOriginal
                }, transaction);

                DbContext.CommitTransaction();

                _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "VEI_DESPESA_VEICULO", $"{model.Empresa}-{model.Veiculo}-{model.Documento}-{model.Contador}", dbModel, model);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Ocorreu um erro ao tentar atualizar despesa - " +
                    e.Message, statusCode: 412);
            }
        }

        /// <summary>
        /// Deletes one expense row. Validation with action 'D' and the commitment-request check
        /// both run before the old row is read and removed.
        /// </summary>
        public void DeleteOutrasDespesas(DeleteVeiOutrasDespesasModel model)
        {
            if (!_funcoesGerais.PermissaoFuncao(model.Usuario, 126, null))
            {
                throw new BeltaroException("O usuário não possui permissão para realizar a manutenção das outras despesas de veículos", statusCode: 412);
            }
            ValidaAcoesOutrasDespesas(model.Empresa, model.Revenda, model.Usuario, model.Veiculo, model.Documento, model.Contador, 'D');

            // Throws when a linked commitment request still exists, so no delete is attempted.
            UtilizaEmpenho(model.Veiculo, model.Documento);

            var dbModel = GetVeiOutrasDespesas(model.Empresa, model.Veiculo, model.Documento, model.Contador);

            string comando = @"DELETE VEI_DESPESA_VEICULO
                                  WHERE EMPRESA = :Empresa
                                    AND VEICULO = :Veiculo
                                    AND DOCUMENTO = :Documento
                                    AND CONTADOR = :Contador";

            DbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                DbContext.Execute(comando, model, transaction);
                DbContext.CommitTransaction();

                // The log action for delete is "E". The snapshot taken before the delete is
                // recorded as the old value.
                _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "E", "VEI_DESPESA_VEICULO", $"{model.Empresa}-{model.Veiculo}-{model.Documento}-{model.Contador}", dbModel, model);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Ocorreu um erro ao tentar deletar a despesa no banco de dados - " + e, statusCode: 412);
            }
        }

        /// <summary>
        /// Blocks deletion of an expense whose document number matches a commitment request for the
        /// same vehicle. The check runs only when the global parameter is "S", a vehicle is given
        /// and the document is greater than 1.
        /// </summary>
        private void UtilizaEmpenho(string veiculo, long documento)
        {
            string sqlUtilizaEmpenho = "SELECT UTILIZA_EMPENHO FROM GMA_PARAMETRO";
            // A missing parameter value counts as "N", which skips the check entirely.
            var utilizaEmpenho = DbContext.ObterScalar<char?>(sqlUtilizaEmpenho) ?? 'N';

            if (utilizaEmpenho == 'S' && !string.IsNullOrEmpty(veiculo) && documento > 1)
            {
                // The material situation test sits in the WHERE clause. Since a NULL situation
                // never satisfies "<>", the left join effectively requires at least one material
                // row whose situation is not '14'.
                string command = @"select GMA.NRO_SOLICITACAO
                                            from GMA_SOLICITACAO GMA 
                                           left outer join GMA_SOLICITACAO_MATERIAL MAT
                                            on MAT.NRO_SOLICITACAO = GMA.NRO_SOLICITACAO
                                           WHERE  GMA.veiculo  =  :veiculo
                                            and MAT.SITUACAO <> '14' 
                                            and GMA.NRO_SOLICITACAO  = :documento";
                // Only whether a row comes back matters. The model type is used just to receive
                // the result.
                if (DbContext.Obter<DeleteVeiOutrasDespesasModel>(command, new { veiculo = veiculo, documento = documento }) != null)
                {
                    throw new BeltaroException("Despesa possui solicitação de empenho vinculada. Antes de excluir é necessário cancelar a solicitação!", statusCode: 412);
                }
            }
        }

        /// <summary>
        /// Sets up a single-choice lookup dialog over the company's expense types, with a numeric
        /// key column and a description column. The previously selected values are carried in from
        /// the filter.
        /// </summary>
        public SelRegistro SelecionarDespesa(SelRegistroVeiOutrasDespesas filtro)
        {
            SelRegistro oSel = new SelRegistro();
            oSel.fChaveTipoString = false;
            oSel.fCampoChave = "Cód.";
            oSel.fCampoDescricao = "Descrição";
            oSel.fCaption = "Seleção de Despesas";
            oSel.Colunas = new string[] { "Cód.", "Descrição" };
            oSel.fIndice = 0;
            oSel.fMultiplaEscolha = false;
            oSel.fSelecionados = filtro.Selecionados;
            // The company is written directly into the SQL text rather than bound. Expenses
            // flagged "S" in INATIVO_CONSULTAS are hidden, while a NULL flag counts as active.
            oSel.fCommandText = $@"SELECT DESPESA, 
                                        DES_DESPESA 
                                   FROM VEI_DESPESA
                                  WHERE EMPRESA = {filtro.Empresa}
                                    AND (INATIVO_CONSULTAS <> 'S' OR INATIVO_CONSULTAS IS NULL)";
            // Runs the configured query inside SelRegistro. The same object, now holding the
            // results, is returned.
            oSel.execute();

            return oSel;
        }
    }
}
