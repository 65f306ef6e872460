/*
 * Maintains VEI_CATEGORIA_VEICULO, the vehicle categories of each empresa. Inserir, Atualizar and
 * Deletar run their statement without a transaction and then record the change through
 * FuncoesGerais.GravaLogAlteracao. Each log entry uses an operation letter, the table name, an
 * "empresa-categoria" key and before/after snapshots of the row. Atualizar and Deletar read the
 * current row before writing, so the log can hold its prior content. The module also provides
 * filtered category lists and configured SelRegistro selection lookups.
 * InsereCategoriaVeiculoAgendamento copies a category from one empresa to another.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiCategoriaVeiculoModulo : BaseModulo
    {
        /// <summary>
        /// The instance that every change log in this module goes through.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// The aliases match the model property names so rows map onto VeiCategoriaVeiculoModel.
        /// Callers append their own WHERE clause, which is why the text ends with a space.
        /// </summary>
        private static string GetSelectString()
        {
            return @"SELECT EMPRESA as Empresa,
                            CATEGORIA_VEICULO as CategoriaVeiculo,
                            DES_CATEGORIA_VEICULO as DesCategoriaVeiculo,
                            INATIVO_CONSULTAS as InativoConsultas,
                            ESPECIFICACAO as Especificacao
                     FROM VEI_CATEGORIA_VEICULO ";
        }
        
        public VeiCategoriaVeiculoModulo() : this(null) {}

        public VeiCategoriaVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext) {}

        /// <summary>
        /// Returns all categories of one empresa, active or not, outside any transaction.
        /// </summary>
        public List<VeiCategoriaVeiculoModel> Obter(int empresa)
        {
            var sqlPedidoVeiculo = @"SELECT EMPRESA AS Empresa,
                               CATEGORIA_VEICULO AS CategoriaVeiculo,
                               DES_CATEGORIA_VEICULO AS DesCategoriaVeiculo,
                               INATIVO_CONSULTAS AS InativoConsultas,
                               ESPECIFICACAO AS Especificacao
                          FROM VEI_CATEGORIA_VEICULO
                         WHERE EMPRESA = :empresa";
            return DbContext.ObterLista<VeiCategoriaVeiculoModel>(sqlPedidoVeiculo, new { empresa });
        }
        
        /// <summary>
        /// The insert and the log are separate calls, so the row is already written before
        /// GravaLogAlteracao runs. The same object is passed as both snapshots, for example with
        /// key "5-12" for empresa 5, category 12.
        /// </summary>
        public void Inserir(VeiCategoriaVeiculoModel veiCategoriaVeiculo)
        {
            const string sqlPedidoVeiculoInsert = @"INSERT INTO VEI_CATEGORIA_VEICULO (EMPRESA,
                                                           CATEGORIA_VEICULO,
                                                           DES_CATEGORIA_VEICULO,
                                                           INATIVO_CONSULTAS,
                                                           ESPECIFICACAO)
                                                   VALUES (:Empresa,
                                                           :CategoriaVeiculo,
                                                           :DesCategoriaVeiculo,
                                                           :InativoConsultas,
                                                           :Especificacao)";
            DbContext.Execute(sqlPedidoVeiculoInsert, veiCategoriaVeiculo);
            _funcoesGerais.GravaLogAlteracao(veiCategoriaVeiculo.Empresa, 1, "I", "VEI_CATEGORIA_VEICULO",
                $"{veiCategoriaVeiculo.Empresa}-{veiCategoriaVeiculo.CategoriaVeiculo}", 
                veiCategoriaVeiculo, veiCategoriaVeiculo);
        }
        
        /// <summary>
        /// The current row is read before the update so that the log receives both the old and the
        /// new state. Reading afterwards would log the new values twice.
        /// </summary>
        public void Atualizar(VeiCategoriaVeiculoModel veiCategoriaVeiculo)
        {
            var sqlPedidoVeiculoSelect = GetSelectString() + " WHERE EMPRESA = :Empresa and CATEGORIA_VEICULO = :CategoriaVeiculo";
            var veiCategoriaVeiculoAntigo = DbContext.Obter<VeiCategoriaVeiculoModel>(sqlPedidoVeiculoSelect, veiCategoriaVeiculo);

            // Only the description, the inactive flag and the specification change. Empresa and
            // category identify the row and stay as they are.
            var sqlPedidoVeiculoUpdate = @"UPDATE VEI_CATEGORIA_VEICULO SET DES_CATEGORIA_VEICULO = :DesCategoriaVeiculo,
                                                     INATIVO_CONSULTAS = :InativoConsultas,
                                                     ESPECIFICACAO = :Especificacao
                                               WHERE EMPRESA = :Empresa
                                                 AND CATEGORIA_VEICULO = :CategoriaVeiculo";

            DbContext.Execute(sqlPedidoVeiculoUpdate, veiCategoriaVeiculo);
            _funcoesGerais.GravaLogAlteracao(veiCategoriaVeiculo.Empresa, 1, "A", "VEI_CATEGORIA_VEICULO",
                $"{veiCategoriaVeiculo.Empresa}-{veiCategoriaVeiculo.CategoriaVeiculo}", 
                veiCategoriaVeiculoAntigo, veiCategoriaVeiculo);
        }
        
        /// <summary>
        /// The row is read before it is deleted so the "E" log entry still has its content, which
        /// is passed as both snapshots.
        /// </summary>
        public void Deletar(int empresa, int categoria)
        {
            var sqlPedidoVeiculoSelect = GetSelectString() + " WHERE EMPRESA = :empresa and CATEGORIA_VEICULO = :categoria";
            var veiCategoriaVeiculo = DbContext.Obter<VeiCategoriaVeiculoModel>(sqlPedidoVeiculoSelect, new {empresa, categoria});

            const string sqlPedidoVeiculoDelete = @"DELETE FROM VEI_CATEGORIA_VEICULO
                          WHERE EMPRESA = :empresa
                            AND CATEGORIA_VEICULO = :categoria";
            DbContext.Execute(sqlPedidoVeiculoDelete, new {empresa, categoria});
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_CATEGORIA_VEICULO", $"{empresa}-{categoria}",
                            veiCategoriaVeiculo, veiCategoriaVeiculo);
        }

        /// <summary>
        /// A positive pEmpresa takes precedence and is bound as a parameter. Otherwise pEmpresaIn
        /// is split on commas, trimmed, and stripped of non-integer entries, so "1, 2,x" becomes
        /// "and EMPRESA in (1,2)". With neither filter, categories of every empresa are returned.
        /// </summary>
        public List<VeiCategoriaVeiculoSimplesModel> ObterListaSimples(int? pEmpresa = null, string pEmpresaIn = null, bool pSomenteAtivos = true)
        {
            string lcEmpresa = string.Empty;
            if (pEmpresa.GetValueOrDefault(0) > 0)
            {
                lcEmpresa = " and EMPRESA = :Empresa ";
            }
            else if (!string.IsNullOrEmpty(pEmpresaIn))
            {
                var lcEmpresasValidas = pEmpresaIn.Split(',').Select(e => e.Trim()).Where(e => int.TryParse(e, out _));
                lcEmpresa = $" and EMPRESA in ({string.Join(",", lcEmpresasValidas)})";
            }

            // Active means INATIVO_CONSULTAS is 'N' or null, so any other value, not just 'S', is
            // treated as inactive here.
            string lcSomenteAtivo = pSomenteAtivos ? " and (INATIVO_CONSULTAS = 'N' or INATIVO_CONSULTAS is null) " : string.Empty;

            // "Where 1 = 1" lets each optional fragment start with "and", whichever of them are
            // present.
            var sql = $@"Select  EMPRESA Empresa,
                                    CATEGORIA_VEICULO Categoria,
                                    DES_CATEGORIA_VEICULO Descricao,
                                    ESPECIFICACAO Especificacao
                            From VEI_CATEGORIA_VEICULO
                            Where 1 = 1
                            {lcEmpresa}
                            {lcSomenteAtivo}";

            return DbContext.ObterLista<VeiCategoriaVeiculoSimplesModel>(sql, new { Empresa = pEmpresa });
        }

        /// <summary>
        /// Delegates to the base check, supplying the table name, the key condition and its
        /// parameters.
        /// </summary>
        public bool ExisteRegistro(int pEmpresa, int pCategoriaVeiculo, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("VEI_CATEGORIA_VEICULO", "EMPRESA = :Empresa and CATEGORIA_VEICULO = :CategoriaVeiculo", new { Empresa = pEmpresa, CategoriaVeiculo = pCategoriaVeiculo }, transaction);
        }

        /// <summary>
        /// The key is numeric and uses "." between fields and "," between records. The empresa is
        /// formatted into the query text, and rows come ordered by category code. An indice of 1
        /// only relabels the key column as "Cod." and sets a caption, while fIndice stays 0 either
        /// way. execute() runs before the configured object is returned.
        /// </summary>
        public SelRegistro SelRegistroCategoriaVeiculo(SelRegistroCategoriaVeiculoModel pFiltro, bool multiplaEscolha = false, int indice = 0)
        {
            var lrConfigurao = new SelRegistro();

            lrConfigurao.fChaveTipoString = false;
            lrConfigurao.fSeparadorCampo = ".";
            lrConfigurao.fSeparadorRegistro = ",";
            lrConfigurao.fMultiplaEscolha = multiplaEscolha;
            lrConfigurao.fCampoChave = "Categoria";
            lrConfigurao.fCampoDescricao = "Descrição";
            lrConfigurao.Colunas = new string[] { "Categoria", "Descrição" };
            lrConfigurao.fCommandText = $@" select CATEGORIA_VEICULO, DES_CATEGORIA_VEICULO
                                             from VEI_CATEGORIA_VEICULO
                                             where EMPRESA = {pFiltro.Empresa}
                                             order by CATEGORIA_VEICULO ";
            lrConfigurao.fIndice = 0;
            lrConfigurao.fSelecionados = pFiltro.Selecionados;

            if (indice == 1)
            {
                lrConfigurao.fCampoChave = "Cod.";
                lrConfigurao.fCaption = "Seleção Categoria Veiculo";
                lrConfigurao.Colunas = new string[] { "Cod.", "Descrição" };
            }

            lrConfigurao.execute();
            return lrConfigurao;
        }

        /// <summary>
        /// Inactive means exactly 'S' here, so a value other than 'S' or 'N' is kept by this lookup
        /// but dropped by ObterListaSimples when pSomenteAtivos is true.
        /// </summary>
        public SelRegistro SelRegistroCategoriaVeiculoAtivos(SelRegistroCategoriaVeiculoModel pFiltro, bool multiplaEscolha = false)
        {
            var lrConfigurao = new SelRegistro();

            lrConfigurao.fChaveTipoString = false;
            lrConfigurao.fSeparadorCampo = ".";
            lrConfigurao.fSeparadorRegistro = ",";
            lrConfigurao.fMultiplaEscolha = multiplaEscolha;
            lrConfigurao.fCampoChave = "Cód";
            lrConfigurao.fCampoDescricao = "Descrição";
            lrConfigurao.Colunas = new string[] { "Cód", "Descrição" };
            lrConfigurao.fCommandText = $@" select CATEGORIA_VEICULO, DES_CATEGORIA_VEICULO
                                             from VEI_CATEGORIA_VEICULO
                                             where EMPRESA = {pFiltro.Empresa}
                                             and (inativo_consultas <> 'S' or inativo_consultas is null)
                                             order by CATEGORIA_VEICULO ";
            lrConfigurao.fIndice = 0;
            lrConfigurao.fSelecionados = pFiltro.Selecionados;

            lrConfigurao.execute();
            return lrConfigurao;
        }

        /// <summary>
        /// Returns only the description column of one category, through a scalar query.
        /// </summary>
        public string ObterDesCategoriaVeiculo(int empresa, int categoriaVeiculo)
        {
            const string sql =
                @"SELECT 
						DES_CATEGORIA_VEICULO DesCategoriaVeiculo
					FROM VEI_CATEGORIA_VEICULO
						 WHERE EMPRESA = :empresa
                        AND CATEGORIA_VEICULO = :categoriaVeiculo ";
            return DbContext.ExecuteScalar<string>(sql, new { empresa, categoriaVeiculo });
        }

        /// <summary>
        /// The lookup ignores empresa and matches on the category code alone, returning the EMPRESA
        /// column as a string.
        /// </summary>
        public string VerificaEmpresaVeiculo(int categoriaVeiculo, IDbTransaction transaction = null)
        {
            const string comandoSql = @"SELECT Empresa
                                               from VEI_CATEGORIA_VEICULO
                                              where CATEGORIA_VEICULO = :categoriaVeiculo";
            return DbContext.Obter<string>(comandoSql, new { CategoriaVeiculo = categoriaVeiculo }, transaction);
        }

        /// <summary>
        /// INSERT ... SELECT copies the code and description from empresaModeloVeiculo into
        /// empresa, leaving INATIVO_CONSULTAS and ESPECIFICACAO unset. If the source row does not
        /// exist, nothing is inserted, and no change log is written.
        /// </summary>
        public void InsereCategoriaVeiculoAgendamento(int empresa, int empresaModeloVeiculo, int categoriaVeiculo, IDbTransaction transaction = null)
        {
            const string comandoSql = @"insert into VEI_CATEGORIA_VEICULO
                                       (EMPRESA, CATEGORIA_VEICULO, DES_CATEGORIA_VEICULO)
                                 select :empresa, CATEGORIA_VEICULO, DES_CATEGORIA_VEICULO
                                   from VEI_CATEGORIA_VEICULO
                                  WHERE EMPRESA = :empresaModeloVeiculo
                                    and CATEGORIA_VEICULO = :categoriaVeiculo";
            DbContext.Execute(comandoSql, new {Empresa = empresa, empresaModeloVeiculo, CategoriaVeiculo = categoriaVeiculo }, transaction);
        }
    }
}
