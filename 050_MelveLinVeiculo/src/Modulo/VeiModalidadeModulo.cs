/*
 * Reads and writes rows of the VEI_MODALIDADE table through the inherited DbContext and records
 * each insert, update and delete with FuncoesGerais.GravaLogAlteracao. Every read builds on
 * GetSelectString, whose column aliases match the model's property names so rows map straight onto
 * VeiModalidadeModel. Put and Delete load the current row before changing it, so the audit entry
 * can carry the earlier state. SelRegistroModalidade feeds a selection component with the active
 * modalities of one company.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiModalidadeModulo : BaseModulo
    {
        /// <summary>
        /// Single helper per module instance, used only to write the audit entries after Post, Put
        /// and Delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Returns every modality of the company, or at most the one with the given code when
        /// codigo has a value.
        /// </summary>
        public List<VeiModalidadeModel> Get(int empresa, long? codigo = null)
        {
            var sql = string.Concat(GetSelectString(), " ", "WHERE EMPRESA = :empresa");

            // The anonymous parameter object always carries codigo, but the SQL only references it
            // when a value was supplied.
            if (codigo.HasValue)
            {
                sql += " AND COD_MODALIDADE = :codigo ";
            }

            return DbContext.ObterLista<VeiModalidadeModel>(sql, new { empresa, codigo });
        }

        /// <summary>
        /// Each column is aliased to a model property name, so a change here must match
        /// VeiModalidadeModel. The text ends after FROM with no WHERE, so callers append their own
        /// filter, starting it with a space.
        /// </summary>
        public string GetSelectString()
        {
            return @"SELECT
                        EMPRESA AS Empresa,
                        COD_MODALIDADE AS Codigo,
                        DESCRICAO AS Descricao,
                        VAL_MODALIDADE AS Valor,
                        PERMITE_ALT_VALOR AS PermiteAlterarValor,
                        IMP_VALOR_OBS_PROPOSTA AS ImprimirValorNaObservacao,
                        IMP_VALOR_OBS_INTERNA_PROPOSTA AS ImprimirValorNaObservacaoInterna,
                        OBSERVACAO AS Observacao,
                        OBSERVACAO_INTERNO AS ObservacaoInterna,
                        IMP_OBS_PROPOSTA AS ImprimirObservacao,
                        IMP_OBS_INTERNA_PROPOSTA AS ImprimirObservacaoInterna,
                        SOLICITA_OBS_PROPOSTA AS SolicitarObservacao,
                        LANCAR_CONDPAG_AUT AS LancarCondicaoDePagamento,
                        COND_PAGAMENTO AS CondicaoDePagamento,
                        LANCAR_FI_AUT AS LancarFI,
                        CONTA_FI AS ContaFI,
                        OBRIGA_PROPOSTA AS ModalidadeObrigatoria,
                        INATIVO_CONSULTA AS Inativo,
                        SOLICITA_PERGUNTA AS RealizarPergunta
                    FROM VEI_MODALIDADE
                        ";
        }

        /// <summary>
        /// Dependent fields are checked on the model before the insert, so any change they make
        /// reaches the stored row.
        /// </summary>
        public void Post(VeiModalidadeModel model)
        {
            model.ChecarCamposDependentes();

            const string sqlInsert = @"INSERT INTO VEI_MODALIDADE
                            (EMPRESA,
                            COD_MODALIDADE,
                            DESCRICAO,
                            VAL_MODALIDADE,
                            PERMITE_ALT_VALOR,
                            IMP_VALOR_OBS_PROPOSTA,
                            IMP_VALOR_OBS_INTERNA_PROPOSTA,
                            OBSERVACAO,
                            OBSERVACAO_INTERNO,
                            IMP_OBS_PROPOSTA,
                            IMP_OBS_INTERNA_PROPOSTA,
                            SOLICITA_OBS_PROPOSTA,
                            LANCAR_CONDPAG_AUT,
                            COND_PAGAMENTO,
                            LANCAR_FI_AUT,
                            CONTA_FI,
                            OBRIGA_PROPOSTA,
                            INATIVO_CONSULTA,
                            SOLICITA_PERGUNTA)
                        VALUES
                            (:Empresa,
                            :Codigo,
                            :Descricao,
                            :Valor,
                            :PermiteAlterarValor,
                            :ImprimirValorNaObservacao,
                            :ImprimirValorNaObservacaoInterna,
                            :Observacao,
                            :ObservacaoInterna,
                            :ImprimirObservacao,
                            :ImprimirObservacaoInterna,
                            :SolicitarObservacao,
                            :LancarCondicaoDePagamento,
                            :CondicaoDePagamento,
                            :LancarFI,
                            :ContaFI,
                            :ModalidadeObrigatoria,
                            :Inativo,
                            :RealizarPergunta)";

            // The model itself is the parameter source, which works because every :name in the
            // insert matches a property of the model.
            DbContext.Execute(sqlInsert, model);

            // The audit key joins company and code, for example company 3 and code 7 give "3-7".
            // With no earlier state on an insert, the model is passed as both the before and after
            // value.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "VEI_MODALIDADE", $"{model.Empresa}-{model.Codigo}", model, model);

        }

        /// <summary>
        /// empresaAntiga and codigoAntigo locate the existing row, which lets the update also
        /// change EMPRESA and COD_MODALIDADE themselves.
        /// </summary>
        public void Put(VeiModalidadeModel model, int empresaAntiga, int codigoAntigo)
        {
            // The stored row is read before the update so the audit entry can compare the earlier
            // values with the new model.
            var modelo = DbContext.Obter<VeiModalidadeModel>(GetSelectString() + " where EMPRESA = :empresaAntiga AND COD_MODALIDADE = :codigoAntigo ", new { empresaAntiga, codigoAntigo });

            model.ChecarCamposDependentes();

            const string sqlUpdate = @"UPDATE VEI_MODALIDADE SET 
                            EMPRESA = :Empresa,
                            COD_MODALIDADE = :Codigo,
                            DESCRICAO = :Descricao,
                            VAL_MODALIDADE = :Valor,
                            PERMITE_ALT_VALOR = :PermiteAlterarValor,
                            IMP_VALOR_OBS_PROPOSTA = :ImprimirValorNaObservacao,
                            IMP_VALOR_OBS_INTERNA_PROPOSTA = :ImprimirValorNaObservacaoInterna,
                            OBSERVACAO = :Observacao,
                            OBSERVACAO_INTERNO = :ObservacaoInterna,
                            IMP_OBS_PROPOSTA = :ImprimirObservacao,
                            IMP_OBS_INTERNA_PROPOSTA = :ImprimirObservacaoInterna,
                            SOLICITA_OBS_PROPOSTA = :SolicitarObservacao,
                            LANCAR_CONDPAG_AUT = :LancarCondicaoDePagamento,
                            COND_PAGAMENTO = :CondicaoDePagamento,
                            LANCAR_FI_AUT = :LancarFI,
                            CONTA_FI = :ContaFI,
                            OBRIGA_PROPOSTA = :ModalidadeObrigatoria,
                            INATIVO_CONSULTA = :Inativo,
                            SOLICITA_PERGUNTA = :RealizarPergunta
                        WHERE
                            EMPRESA = :empresaAntiga AND COD_MODALIDADE = :codigoAntigo";

            // An explicit anonymous object is built because the statement needs the two old key
            // values alongside the model's properties.
            DbContext.Execute(sqlUpdate, new
            {
                model.Empresa,
                model.Codigo,
                model.Descricao,
                model.Valor,
                model.PermiteAlterarValor,
                model.ImprimirValorNaObservacao,
                model.ImprimirValorNaObservacaoInterna,
                model.Observacao,
                model.ObservacaoInterna,
                model.ImprimirObservacao,
                model.ImprimirObservacaoInterna,
                model.SolicitarObservacao,
                model.LancarCondicaoDePagamento,
                model.CondicaoDePagamento,
                model.LancarFI,
                model.ContaFI,
                model.ModalidadeObrigatoria,
                model.Inativo,
                model.RealizarPergunta,
                empresaAntiga,
                codigoAntigo
            });

            // The audit key uses the new company and code, while modelo holds the values as they
            // were before the update.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_MODALIDADE", $"{model.Empresa}-{model.Codigo}", modelo, model);

        }

        public void Delete(int empresa, int codigo)
        {
            // The row is fetched before deletion, since afterwards nothing would be left to record
            // in the audit entry.
            var modelo = DbContext.Obter<VeiModalidadeModel>(GetSelectString() + " where EMPRESA = :empresa AND COD_MODALIDADE = :codigo ", new { empresa, codigo });

            //Apaga Modalidades
            const string sql = @"DELETE FROM VEI_MODALIDADE 
                            WHERE EMPRESA = :empresa 
                                  AND COD_MODALIDADE = :codigo ";
            DbContext.Execute(sql, new { empresa, codigo });

            // The deleted row is passed as both the before and after value of the audit entry.
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_MODALIDADE", $"{empresa}-{codigo}", modelo, modelo);

        }

        /// <summary>
        /// Reports whether a row exists for the company and code pair by checking that Obter
        /// returned something other than null.
        /// </summary>
        public bool VerificaBanco(int empresa, int codigo)
        {
            var sql = string.Concat(GetSelectString(), " ", "WHERE EMPRESA = :empresa AND COD_MODALIDADE = :codigo ");

            return DbContext.Obter<VeiModalidadeModel>(sql, new { empresa, codigo }) != null;
        }

        /// <summary>
        /// Builds a single-choice selection component over the company's modalities, returning it
        /// after it has run its query.
        /// </summary>
        public SelRegistro SelRegistroModalidade(SelRegistroVeiModalidade pFiltro)
        {
            // Rows whose INATIVO_CONSULTA is 'N' or NULL are kept, so any other value hides the
            // modality from the selection.
            var sql = $@"select COD_MODALIDADE, DESCRICAO, SOLICITA_OBS_PROPOSTA 
                        from VEI_MODALIDADE 
                            where EMPRESA = {pFiltro.Empresa} and (INATIVO_CONSULTA = 'N' OR INATIVO_CONSULTA IS  NULL)";

            // The three names in Colunas follow the order of the selected columns, and
            // fChaveTipoString false treats the key column as a non-string value; fSelecionados
            // carries the caller's existing choice into the component.
            var oComponente = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Código", "Descrição", "SolicitaObsProposta" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados

            };

            // The component runs fCommandText and fills itself here, so the object returned
            // already holds the query's result.
            oComponente.execute();
            return oComponente;
        }
    }
}
