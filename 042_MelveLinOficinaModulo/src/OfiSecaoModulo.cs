/*
 * Reads and maintains rows of OFI_SECAO, each keyed by EMPRESA, REVENDA and SECAO_OFICINA, and
 * writes an audit entry through FuncoesGerais.GravaLogAlteracao after every insert, update and
 * delete. GetSelect builds the shared column list with the EMPRESA/REVENDA filter, and the
 * listing, update and delete paths append their own conditions or ordering to it. Update and
 * delete read the current row first, so the audit call receives the state before the change. The
 * picker and the short list return only code and description.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public class OfiSecaoModulo : BaseModulo
    {
        /// <summary>
        /// Used only to write the audit entries after each write in this class.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public OfiSecaoModel[] GetSecao(int empresa, int revenda)
        {
            // Appends ordering after GetSelect's WHERE clause, so rows for one EMPRESA/REVENDA
            // pair come back by section code.
            var query = GetSelect(empresa, revenda) + " order by SECAO_OFICINA";
            return DbContext.ObterLista<OfiSecaoModel>(query, true).ToArray();
        }


        public void PostSecao(OfiSecaoModel secao)
        {
            var query = @"insert into OFI_SECAO 
                            ( EMPRESA, REVENDA, SECAO_OFICINA, DES_SECAO, IDENTIFICACAO, PERCENTUAL_TEMPO, MOSTRARNATORRE, ABREVIATURA_SECAO ) values 
                            (:Empresa, :Revenda, :SecaoOficina, :DesSecao, :Identificacao, :PercentualTempo, :MostrarNaTorre, :AbreviaturaSecao)";
            DbContext.Execute(query, secao);
            // The key joins EMPRESA, REVENDA and SECAO_OFICINA with hyphens: 1, 2 and 5 give
            // "1-2-5". The new model is passed as both the previous and the current state, with
            // "I" as the change code.
            _funcoesGerais.GravaLogAlteracao(secao.Empresa, secao.Revenda, "I", "OFI_SECAO", $"{secao.Empresa}-{secao.Revenda}-{secao.SecaoOficina}", secao, secao);

        }

        public void PutSecao(OfiSecaoModel model, int empresa, int revenda, int secao)
        {
            // Read before the update so the audit entry can show the row as it was; the extra
            // condition is appended to GetSelect's open WHERE clause.
            var modelAntigo = DbContext.Obter<OfiSecaoModel>(GetSelect(empresa, revenda) + $" and SECAO_OFICINA = {secao}");

            // The WHERE clause uses the method arguments, while SECAO_OFICINA in SET comes from
            // the model, so the section code itself can change; EMPRESA and REVENDA are never
            // updated.
            var query = $@"update OFI_SECAO set
                                SECAO_OFICINA = :SecaoOficina,
                                DES_SECAO = :DesSecao,
                                IDENTIFICACAO = :Identificacao,
                                PERCENTUAL_TEMPO = :PercentualTempo,
                                MOSTRARNATORRE = :MostrarNaTorre,
                                ABREVIATURA_SECAO = :AbreviaturaSecao
                                where EMPRESA = {empresa} and REVENDA = {revenda}  and SECAO_OFICINA = {secao}";
            DbContext.Execute(query, model);
            // The log key is built from the model, so a section renumbered from 5 to 6 under
            // EMPRESA 1 and REVENDA 2 is logged as "1-2-6".
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "OFI_SECAO", $"{model.Empresa}-{model.Revenda}-{model.SecaoOficina}", modelAntigo, model);
        }

        public void DeleteSecao(int empresa, int revenda, int secao)
        {
            // Captured before deleting, since the row cannot be read afterwards.
            var modelAntigo = DbContext.Obter<OfiSecaoModel>(GetSelect(empresa, revenda) + $" and SECAO_OFICINA = {secao}");

            var query = @"delete from OFI_SECAO where
                             EMPRESA = " + empresa + " and REVENDA = " + revenda + " and SECAO_OFICINA = " + secao;
            DbContext.Execute(query);
            // With the row gone, the captured old row is passed as both the previous and the
            // current state, with "E" as the change code.
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "OFI_SECAO", $"{empresa}-{revenda}-{secao}", modelAntigo, modelAntigo);
        }

        /// <summary>
        /// Returns a SELECT ending in an open WHERE clause, so callers append " and ..." conditions
        /// or an order by. The aliases match the OfiSecaoModel property names.
        /// </summary>
        public string GetSelect(int empresa, int revenda)
        {
            return @"select EMPRESA as Empresa,
                        REVENDA as Revenda,
                        SECAO_OFICINA as SecaoOficina,
                        DES_SECAO as DesSecao,
                        IDENTIFICACAO as Identificacao,
                        PERCENTUAL_TEMPO as PercentualTempo,
                        MOSTRARNATORRE as MostrarNaTorre,
                        ABREVIATURA_SECAO as AbreviaturaSecao
                        from OFI_SECAO where EMPRESA = " + empresa + " and REVENDA = " + revenda;
        }

        /// <summary>
        /// Selects the same columns as GetSelect but through bind parameters. It also accepts an
        /// optional transaction, so a caller can read inside its own unit of work.
        /// </summary>
        public OfiSecaoModel RetornaDadosSecaoOficina(int empresa, int revenda, int secaoOficina, IDbTransaction transaction = null)
        {
            return DbContext.Obter<OfiSecaoModel>(@"select EMPRESA as Empresa,
                        REVENDA as Revenda,
                        SECAO_OFICINA as SecaoOficina,
                        DES_SECAO as DesSecao,
                        IDENTIFICACAO as Identificacao,
                        PERCENTUAL_TEMPO as PercentualTempo,
                        MOSTRARNATORRE as MostrarNaTorre,
                        ABREVIATURA_SECAO as AbreviaturaSecao
                        from OFI_SECAO where EMPRESA = :empresa and REVENDA = :revenda and SECAO_OFICINA = :secaoOficina", new { empresa, revenda, secaoOficina }, transaction);
        }

        public bool VerificaBanco(int empresa, int revenda, int secao)
        {
            // Delegates to BaseModulo.ExisteRegistro with the table name and a filter text built
            // from all three key parts.
            return ExisteRegistro("OFI_SECAO", $"EMPRESA = {empresa} and REVENDA = {revenda} and SECAO_OFICINA = {secao}");
        }
        public SelRegistro SelRegistroSecao(OfiSecaoSelRegistro request)
        {
            var query = @"Select SECAO_OFICINA as Secao,
                                DES_SECAO as Descricao
                           from OFI_SECAO 
                          where EMPRESA = :empresa  
                            and REVENDA = :revenda 
                          order by SECAO_OFICINA";
            // Configures a single-choice picker with a numeric key. Fields are split by "." and
            // records by ",", and the request's earlier selection is passed through as
            // fSelecionados.
            var selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Seção",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Seção", "Descrição" },
                fCommandText = query,
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = request.Selecionados,
                fCaption = "Selecione a Seção da Oficina",
                Parameters = new { request.Empresa, request.Revenda }
            };
            // execute() is called here, so callers receive the object after it has run, not a bare
            // configuration.
            selRegistro.execute();
            return selRegistro;
        }

        public List<DadosSecaoModel> ListaSecao(int Empresa, int Revenda)
        {
            var query = @" SELECT SECAO_OFICINA as SecaoOficina,
                                DES_SECAO as DesSecao
                         FROM OFI_SECAO 
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                         ORDER BY SECAO_OFICINA ";
            // Lighter than GetSecao: it returns only code and description, bound as parameters and
            // ordered by code.
            return DbContext.ObterLista<DadosSecaoModel>(query, new { Empresa, Revenda });
        }
    }
}
