/*
 * Reads, creates, changes and deletes the FAT_COMISSAO_MECANICO rules that tie a company and
 * store, service-order type, order category, service category and mechanic to a formula, a default
 * flag and a commission code. GetConsulta builds its WHERE clause from the filters that are set.
 * The Get* lookups and the SelRegistro* builders supply the choices for each key field.
 * DuplicaComissaoMecanico takes comma-separated selections and inserts one row per combination
 * through TemReferencia and PostFatComissaoMecanico. The SelRegistro* methods take the chosen
 * values from the Selecionados of the module passed to them as pFiltro.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using static MelveLin.Utils.CNPComponentes.CNPTypes;
using static MelveLin.Utils.CNPComponentes.CNPUtils;
using MelveLin.ExceptionManager;

namespace MelveLin.Faturamento.Modulo
{
    public class FatComissaoMecanicoModulo : BaseModulo
    {
        /// <summary>
        /// The SelRegistro* methods read this from the pFiltro argument, not from the instance they
        /// run on, and hand it to the selector as fSelecionados.
        /// </summary>
        public string Selecionados { get; set; }

        /// <summary>
        /// The parameters are bound by name from dadosConsulta, so the :Empresa, :Revenda and
        /// optional placeholders must match its property names. Any filter that is null is left out
        /// of the query and matches every value.
        /// </summary>
        public List<FatComissaoMecanicoModel> GetConsulta(ConsultaComissaoMecanico dadosConsulta)
        {
            string sql =
                "SELECT " +
                    "EMPRESA as Empresa," +
                    "REVENDA as Revenda," +
                    "TIPO_OS as TipoOs, " +
                    "CATEGORIA_OS as CategoriaOS," +
                    "CATEGORIA_SERVICO as CategoriaServico, " +
                    "MECANICO as Mecanico, " +
                    "FORMULA as Formula, " +
                    "PADRAO as Padrao,COD_COMISSAO as CodComissao " +
                "FROM FAT_COMISSAO_MECANICO " +
                "WHERE " +
                    "EMPRESA = :Empresa AND " +
                    "REVENDA = :Revenda  ";
            // Each checked flag adds its code with a trailing comma. The codes are the same ones
            // ObterSelRegistroTipoOs lists (0 Externa, 1 Interna, 2 Garantia, 3 Revisão).
            string tipoOs = "";
            if (dadosConsulta.Externa)
            {
                tipoOs += "0,";
            }
            if (dadosConsulta.Interna)
            {
                tipoOs += "1,";
            }
            if (dadosConsulta.Garantia)
            {
                tipoOs += "2,";
            }
            if (dadosConsulta.Revisao)
            {
                tipoOs += "3,";
            }
            // With no flag checked, no TIPO_OS clause is added and every type is returned.
            if (!String.IsNullOrEmpty(tipoOs))
            {
                // Drops the trailing comma. For example, Externa and Garantia give "0,2,", which
                // becomes " AND TIPO_OS IN (0,2)".
                tipoOs = " AND TIPO_OS IN (" + tipoOs.Remove(tipoOs.Length - 1) + ")  ";
                sql += tipoOs;
            }
            if (dadosConsulta.CategoriaOs != null)
            {
                sql += " AND CATEGORIA_OS = :CategoriaOs ";
            }
            if (dadosConsulta.CategoriaServico != null)
            {
                sql += " AND CATEGORIA_SERVICO = :CategoriaServico ";
            }
            if (dadosConsulta.Mecanico != null)
            {
                sql += " AND MECANICO = :Mecanico ";
            }
            if (dadosConsulta.Formula != null)
            {
                sql += " AND FORMULA = :Formula ";
            }
            if (dadosConsulta.CodComissao != null)
            {
                sql += " AND COD_COMISSAO = :CodComissao ";
            }

            var lista = DbContext.ObterLista<FatComissaoMecanicoModel>(sql, dadosConsulta);
            return lista;
        }

        /// <summary>
        /// Takes revenda before empresa, and both are bound by name. Callers must pass them in that
        /// order.
        /// </summary>
        public List<FatComissaoMecanicoCategoriaOsModel> GetCategoriaOs(int revenda, int empresa)
        { 
            string sql = @"select CATEGORIA_OS as CategoriaOs,DES_CATEGORIA as DesCategoria from OFI_CATEGORIA_OS 
                        where EMPRESA = :empresa and REVENDA = :revenda order by CATEGORIA_OS";
          
            return DbContext.ObterLista<FatComissaoMecanicoCategoriaOsModel>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// Service categories are filtered by company only, with no store filter, unlike the other
        /// lookups.
        /// </summary>
        public List<FatComissaoMecanicoCategoriaServicioModel> GetCategoriaServicio(int empresa)
        {
            string sql = @"select CATEGORIA_SERVICO as CategoriaServico,DES_CATEGORIA as DesCategoria from OFI_CATEGORIA_SERVICO 
                        where EMPRESA = :empresa order by CATEGORIA_SERVICO";

            return DbContext.ObterLista<FatComissaoMecanicoCategoriaServicioModel>(sql, new { empresa });

        }

        public List<FatComissaoMecanicoMecanicoModel> GetMecanico(int revenda, int empresa)
        {
            string sql = @"select MECANICO as Mecanico,NOME as Nome from OFI_MECANICO 
                        where EMPRESA = :empresa and REVENDA = :revenda order by NOME, MECANICO";

            return DbContext.ObterLista<FatComissaoMecanicoMecanicoModel>(sql, new { empresa, revenda });

        }

        public List<FatComissaoMecanicoFormulaModel> GetFormula(int revenda, int empresa)
        {
            string sql = @"SELECT FORMULA as Formula,DESCRICAO as Descricao FROM FAT_FORMULA_COMISSAO 
                        WHERE EMPRESA = :empresa AND REVENDA = :revenda ORDER BY FORMULA";

            return DbContext.ObterLista<FatComissaoMecanicoFormulaModel>(sql, new { empresa, revenda });

        }

        public List<FatComissaoMecanicoCodComissaoModel> GetCodComissao(int revenda, int empresa)
        {
            string sql = @"select COD_COMISSAO as CodComissao,DES_COMISSAO as DesComissao from FAT_COMISSAO 
                        where EMPRESA = :empresa and REVENDA = :revenda order by COD_COMISSAO";

            return DbContext.ObterLista<FatComissaoMecanicoCodComissaoModel>(sql, new { empresa, revenda });

        }

        /// <summary>
        /// Inserts all nine columns from the model's properties, which are bound by name. No check
        /// for an existing row with the same key is made here. DuplicaComissaoMecanico does that
        /// check before it calls this.
        /// </summary>
        public void PostFatComissaoMecanico(FatComissaoMecanicoModel dadosOrigem)
        {

            string sql = @"insert into FAT_COMISSAO_MECANICO
                        (EMPRESA, REVENDA, TIPO_OS, CATEGORIA_OS, CATEGORIA_SERVICO, MECANICO, FORMULA, PADRAO, COD_COMISSAO)
                        values
                        (:Empresa, :Revenda, :TipoOs, :CategoriaOs, :CategoriaServico, :Mecanico, :Formula, :Padrao, :CodComissao)";
            DbContext.Execute(sql, dadosOrigem);
        }

        /// <summary>
        /// The new values come from dadosOrigem. The row to change is picked by the four codigo*
        /// values, which hold the key before the edit, so a key field can be renamed. The WHERE also
        /// matches EMPRESA and REVENDA from dadosOrigem.
        /// </summary>
        public void PutFatComissaoMecanico(FatComissaoMecanicoModel dadosOrigem, int codigoTipoOs, int codigoCatOs, int codigoCatServico, int codigoMecanico)
        {
            // The SET list rewrites the key columns as well. A WHERE that matches no row changes
            // nothing, and nothing in this method reports that.
            string sql = @"update FAT_COMISSAO_MECANICO set
                         TIPO_OS = :TipoOs,
                         CATEGORIA_OS = :CategoriaOs,
                         CATEGORIA_SERVICO = :CategoriaServico,
                         MECANICO = :Mecanico,
                         FORMULA = :Formula,
                         PADRAO = :Padrao,
                         COD_COMISSAO = :CodComissao
                        where
                         EMPRESA = :Empresa and
                         REVENDA = :Revenda and
                         TIPO_OS = :codigoTipoOs and
                         CATEGORIA_OS = :codigoCatOs and
                         CATEGORIA_SERVICO = :codigoCatServico and
                         MECANICO = :codigoMecanico";

            // Builds an anonymous object whose member names match every placeholder. The codigo*
            // arguments keep their parameter names, so they bind to :codigoTipoOs and the other
            // old-key placeholders.
            DbContext.Execute(sql, new { dadosOrigem.Empresa, dadosOrigem.Revenda, dadosOrigem.TipoOs, dadosOrigem.CategoriaOs, dadosOrigem.CategoriaServico, dadosOrigem.Mecanico, dadosOrigem.Formula, dadosOrigem.Padrao, dadosOrigem.CodComissao, codigoTipoOs, codigoCatOs, codigoCatServico, codigoMecanico });
        }

        /// <summary>
        /// Matches on the six key columns only. The formula, default flag and commission code of
        /// the model play no part in choosing the row.
        /// </summary>
        public void DeleteFatComissaoMecanico(FatComissaoMecanicoBaseModel dadosOrigem)
        {
            string sql = @"delete from FAT_COMISSAO_MECANICO 
                     where
                     EMPRESA = :Empresa and
                     REVENDA = :Revenda and
                     TIPO_OS = :TipoOs and
                     CATEGORIA_OS = :CategoriaOs and
                     CATEGORIA_SERVICO = :CategoriaServico and
                     MECANICO = :Mecanico";

            DbContext.Execute(sql, new { dadosOrigem.Empresa, dadosOrigem.Revenda, dadosOrigem.TipoOs, dadosOrigem.CategoriaOs, dadosOrigem.CategoriaServico, dadosOrigem.Mecanico });
        }

        public void DuplicaComissaoMecanico(FatComissaoMecanicoDuplicaComissaoMecanico model)
        {
            // Rejected with code 412 when any of the four lists is empty.
            if (String.IsNullOrEmpty(model.SelRegistroTipoOS) || String.IsNullOrEmpty(model.SelRegistroCategoriaOS) || String.IsNullOrEmpty(model.SelRegistroCategoriaServico) || String.IsNullOrEmpty(model.SelRegistroMecanico))
            {
                throw new BeltaroException("Nenhuma opção foi selecionada", null, 412);
            }
            // Walks the cartesian product of the four lists. For example, "0,1" × "5" × "7,8" ×
            // "3" gives 2×1×2×1 = 4 combinations. Each one gets the same Formula, Padrao and
            // CodComissao.
            foreach (string tipoOs in model.SelRegistroTipoOS.Split(","))
            {
                foreach (string categoriaOs in model.SelRegistroCategoriaOS.Split(","))
                {
                    foreach (string categoriaServico in model.SelRegistroCategoriaServico.Split(","))
                    {
                        foreach (string mecanico in model.SelRegistroMecanico.Split(","))
                        {
                            // A combination that already exists is skipped, not overwritten, so
                            // the values stored on it stay as they are. Rows inserted earlier in
                            // the loop are not undone by this method if a later insert fails.
                            if (!TemReferencia(model.Empresa, model.Revenda, tipoOs, categoriaOs, categoriaServico, mecanico))
                            {
                                FatComissaoMecanicoModel comissao = new()
                                {
                                    Empresa = model.Empresa,
                                    Revenda = model.Revenda,
                                    TipoOs = tipoOs.ToInt(),
                                    CategoriaOs = categoriaOs.ToInt(),
                                    CategoriaServico = categoriaServico.ToInt(),
                                    Mecanico = mecanico.ToInt(),
                                    Formula = model.Formula,
                                    Padrao = model.Padrao.ToChar(),
                                    CodComissao = model.CodComissao,
                                };
                                PostFatComissaoMecanico(comissao);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when at least one row has the six key values. The string codes are bound as
        /// parameters. A null or empty result counts as no reference.
        /// </summary>
        public bool TemReferencia(int empresa, int revenda, string tipoOS, string categoriaOS, string categoriaServico, string mecanico)
        {
            var sql = @"SELECT EMPRESA as Empresa,
                                REVENDA as Revenda,
                                TIPO_OS as TipoOs,
                                CATEGORIA_OS as CategoriaOS,
                                CATEGORIA_SERVICO as CategoriaServico, 
                                MECANICO as Mecanico, 
                                FORMULA as Formula, 
                                PADRAO as Padrao,
                                COD_COMISSAO as CodComissao
                       from fat_comissao_mecanico
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and TIPO_OS = :tipoOS
                                   and CATEGORIA_OS = :categoriaOS
                                   and CATEGORIA_SERVICO = :categoriaServico
                                   and MECANICO = :mecanico";

            var comissao = DbContext.ObterLista<FatComissaoMecanicoModel>(sql, new { empresa, revenda, tipoOS, categoriaOS, categoriaServico, mecanico });

            if (comissao != null && comissao.Count != 0) return true;
            else return false;
        }

        /// <summary>
        /// Fixed service-order types. These codes are what GetConsulta's flags map to and what the
        /// type selector offers.
        /// </summary>
        public IList<SelRegistroTipoOsModel> ObterSelRegistroTipoOs()
        {
            return new List<SelRegistroTipoOsModel>()
            {
                //0 – Externas / 1 – Internas / 2 – Garantia / 3 – Revisão     
                new SelRegistroTipoOsModel(0, "Externa"),
                new SelRegistroTipoOsModel(1, "Interna"),
                new SelRegistroTipoOsModel(2, "Garantia"),
                new SelRegistroTipoOsModel(3, "Revisão"),
            };
        }

        /// <summary>
        /// Builds a selector from the fixed list returned by ObterSelRegistroTipoOs rather than
        /// from a query. The Ponto and Virgula separators split fields and records.
        /// </summary>
        public SelRegistroListaFixa<SelRegistroTipoOsModel> SelRegistroTipoOs(bool multEscolha)
        {
            var selectRegistro = new SelRegistroListaFixa<SelRegistroTipoOsModel>
            {
                fChaveTipoString = false,
                fCampoChave = "codigo",
                fCampoDescricao = "descricao",
                fSeparadorCampo = CNPSeparadores.Ponto,
                fSeparadorRegistro = CNPSeparadores.Virgula,
                Colunas = new[] { "Código", "Descrição" },
                fIndice = CNPIndices.Primeiro,
                fMultiplaEscolha = multEscolha,
            };

            // dadosColunas names the model properties that feed the Código and Descrição columns.
            var dadosMockados = ObterSelRegistroTipoOs().ToList();
            var dadosColunas = new List<string>() { "Codigo", "Descricao" };

            return selectRegistro.SelRegistroDadosMocados(dadosMockados, dadosColunas, selectRegistro);
           
        }

        /// <summary>
        /// empresa and revenda are written directly into the SQL text. The "," record separator is
        /// the same character DuplicaComissaoMecanico splits its SelRegistro* strings on.
        /// </summary>
        public SelRegistro SelRegistroCategoriaOs(FatComissaoMecanicoModulo pFiltro, bool multEscolha, int empresa, int revenda)
        {

            var sqlCommand =
                $@"SELECT CATEGORIA_OS, DES_CATEGORIA FROM OFI_CATEGORIA_OS
                                        WHERE EMPRESA = {empresa}
                                          AND REVENDA = {revenda}";

            SelRegistro selRegistro = new()
            {
                fChaveTipoString = false,
                fCampoChave = "CategoriaOs",
                fCampoDescricao = "DesCategoria",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sqlCommand,
                Colunas = new[] { "Categoria Os", "Descrição Categoria" },
                fIndice = CNPIndices.Primeiro,
                fMultiplaEscolha = multEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // execute() runs before the selector is returned, so the caller receives it already
            // loaded.
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Service categories are filtered by company only, in line with GetCategoriaServicio.
        /// </summary>
        public SelRegistro SelRegistroCategoriaServico(FatComissaoMecanicoModulo pFiltro, bool multEscolha, int empresa)
        {

            var sqlCommand =
                $@"SELECT CATEGORIA_SERVICO, DES_CATEGORIA FROM OFI_CATEGORIA_SERVICO
                            WHERE EMPRESA = {empresa}";

            SelRegistro selRegistro = new()
            {
                fChaveTipoString = false,
                fCampoChave = "CategoriaServico",
                fCampoDescricao = "DesCategoria",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sqlCommand,
                Colunas = new[] { "Categoria Servico", "Descrição Categoria" },
                fIndice = CNPIndices.Primeiro,
                fMultiplaEscolha = multEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Lists mechanics for one company and store, keyed by MECANICO and showing NOME.
        /// </summary>
        public SelRegistro SelRegistroMecanico(FatComissaoMecanicoModulo pFiltro, bool multEscolha, int empresa, int revenda)
        {

            var sqlCommand =
                $@"SELECT MECANICO, NOME FROM OFI_MECANICO
                            WHERE EMPRESA = {empresa}
                            AND REVENDA = {revenda}";

            SelRegistro selRegistro = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Mecanico",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sqlCommand,
                Colunas = new[] { "Mecânico", "Nome" },
                fIndice = CNPIndices.Primeiro,
                fMultiplaEscolha = multEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            selRegistro.execute();
            return selRegistro;
        }
    }


}
