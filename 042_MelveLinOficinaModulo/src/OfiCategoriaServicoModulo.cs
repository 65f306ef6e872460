/*
 * Reads and maintains the service categories in table OFI_CATEGORIA_SERVICO, where each row is
 * keyed by company (EMPRESA) plus category number. The lookups share one column list whose aliases
 * match the model's property names, so rows map straight onto OfiCategoriaServicoModel. Insert,
 * update and delete each run their SQL through DbContext and then write an audit record through
 * the shared FuncoesGerais instance. Two picker builders fill a SelRegistro with query and display
 * settings and run it. Two flag checks join each service in OFI_SERVICO to its category to read
 * whether its value or time may be changed.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Oficina.Modulo
{
    public class OfiCategoriaServicoModulo : BaseModulo
    {
        /// <summary>
        /// Shared by the three write methods, which use it to record each change after their SQL
        /// has run.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Column list whose aliases equal the model properties; callers append their own where
        /// clause, so the text ends with a space and carries no filter.
        /// </summary>
        private string GetSelectString() =>
            $@"select EMPRESA Empresa, 
                            CATEGORIA_SERVICO CategoriaServico, 
                            CODIGO_H3S CodigoH3S, 
                            COD_NBS CodNBS, 
                            IDENTIFICACAO Identificacao, 
                            DES_CATEGORIA  DesCategoria,
                            CODIGO_MYHONDA CodigoMyLorneren,
                            PERMITE_ALTERAR_TEMPO PermiteAlterarTempo,
                            PERMITE_ALTERAR_VALOR PermiteAlterarValor,
                            TIPO_DIAGNOSTICO  TipoDiagnostico
                       from OFI_CATEGORIA_SERVICO ";

        /// <summary>
        /// Returns every category of one company, built from the shared column list with the
        /// company bound as a parameter.
        /// </summary>
        public List<OfiCategoriaServicoModel> GetCategoriaServico(int empresa) =>
            DbContext.ObterLista<OfiCategoriaServicoModel>(GetSelectString() + " where EMPRESA = :Empresa", new { Empresa = empresa }, default);

        /// <summary>
        /// Finds a category number by its identification text within one company and returns it as
        /// a string.
        /// </summary>
        public string GetCategoriaServico(int empresa, string identificacao)
        {
            var sql = @"SELECT CATEGORIA_SERVICO
                           FROM OFI_CATEGORIA_SERVICO
                           WHERE EMPRESA = :empresa
                                 AND IDENTIFICACAO = :identificacao";

            return DbContext.Obter<string>(sql, new { empresa = empresa, identificacao = identificacao });
        }

        /// <summary>
        /// Takes an optional transaction so the read can join a caller's unit of work; when none is
        /// given, null is passed on.
        /// </summary>
        public OfiCategoriaServicoModel SelecionaCategoriaUnica(int empresa, int categoria, System.Data.IDbTransaction transaction = null) =>
            DbContext.Obter<OfiCategoriaServicoModel>(GetSelectString() + " where EMPRESA = :empresa and CATEGORIA_SERVICO = :categoria", new { empresa = empresa, categoria = categoria }, transaction);

        public SQLPaginacaoResultado<GerPosicaoVendasCategoriaServicoModel> ObterListaPaginadaCategoriaServico(SQLPaginacaoRequest<SQLPaginacaoFiltroModel, GerPosicaoVendasDadosEmpresaModel> request)
        {
            // When Filiais is blank, selectFiliais stays null, and concatenating null adds
            // nothing, so the query keeps only the always-true where 1 = 1 and lists every
            // company's categories.
            string selectFiliais = string.IsNullOrWhiteSpace(request.DadosAdicionais.Filiais) ? null : " AND " + CNPUtils.SQLEmpresaRevendaCNPUtils(request.DadosAdicionais.Filiais, "OCS.EMPRESA", "OCS.REVENDA", 1, false, false);

            var select = $@"select 
                            OCS.CATEGORIA_SERVICO Categoria, 
                            OCS.DES_CATEGORIA Descricao, 
                            OCS.EMPRESA Empresa 
                        from OFI_CATEGORIA_SERVICO OCS
                        where 1 = 1" + selectFiliais;

            // Hands the request, the base query and the column name CATEGORIA_SERVICO to the
            // shared paging helper and returns its page result as is.
            var resultado = new SQLPaginacao().SQLPaginationExecute<SQLPaginacaoFiltroModel, GerPosicaoVendasDadosEmpresaModel, GerPosicaoVendasCategoriaServicoModel>(request, select, true, "CATEGORIA_SERVICO");

            return resultado;
        }

        public void PostCategoriaServico(OfiCategoriaServicoModel ofiCategoria)
        {
            var sql = @"insert into ofi_categoria_servico 
                            (Empresa, 
                             Categoria_Servico, 
                             Codigo_h3s, 
                             Cod_nbs, 
                             Des_categoria, 
                             Identificacao, 
                             Codigo_myhonda, 
                             Permite_alterar_valor, 
                             Permite_alterar_tempo, 
                             Tipo_diagnostico)
                        values ( 
                             :Empresa, 
                             :CategoriaServico, 
                             :CodigoH3S, 
                             :CodNBS, 
                             :DesCategoria, 
                             :Identificacao, 
                             :CodigoMyLorneren , 
                             :PermiteAlterarValor, 
                             :PermiteAlterarTempo ,
                             :TipoDiagnostico)";

            DbContext.Execute(sql, ofiCategoria);

            // The audit entry is written only after the insert has run, with the same model given
            // as both the before and after image. The key text joins company and category, so
            // company 1 with category 25 gives 1-25.
            _funcoesGerais.GravaLogAlteracao(ofiCategoria.Empresa, 1, "I", "OFI_CATEGORIA_SERVICO", $"{ofiCategoria.Empresa}-{ofiCategoria.CategoriaServico}", ofiCategoria, ofiCategoria);
        }

        public void PutCategoriaServico(OfiCategoriaServicoModel ofiCategoria, int CategoriaOriginal)
        {

            // Reads the row as it stood before the change, found by the original category number,
            // so the audit entry keeps the prior values.
            var modeloAntigo = DbContext.Obter<OfiCategoriaServicoModel>($"{GetSelectString()} where EMPRESA = {ofiCategoria.Empresa} and CATEGORIA_SERVICO = {CategoriaOriginal}");

            // The category number itself may change here: the row is found by CategoriaOriginal
            // while CATEGORIA_SERVICO is set to the model's new value. For example, moving
            // category 25 to 30 updates the row keyed 25.
            var sql = @$"update ofi_categoria_servico set CATEGORIA_SERVICO = :CategoriaServico , 
                            TIPO_DIAGNOSTICO = :TipoDiagnostico ,
                            CODIGO_H3S = :CodigoH3S ,
                            COD_NBS = :CodNBS,
                            PERMITE_ALTERAR_VALOR = :PermiteAlterarValor,
                            PERMITE_ALTERAR_TEMPO = :PermiteAlterarTempo,
                            CODIGO_MYHONDA = :CodigoMyLorneren,
                            DES_CATEGORIA = :DesCategoria,
                            IDENTIFICACAO = :Identificacao
                         where empresa = :Empresa
                        and categoria_servico = {CategoriaOriginal}";

            DbContext.Execute(sql, ofiCategoria);

            // The log key uses the new category number, with the old row as the before image and
            // the model as the after image.
            _funcoesGerais.GravaLogAlteracao(ofiCategoria.Empresa, 1, "A", "OFI_CATEGORIA_SERVICO", $"{ofiCategoria.Empresa}-{ofiCategoria.CategoriaServico}", modeloAntigo, ofiCategoria);
        }

        public void DeleteCategoriaServico(int empresa, int categoriaServico)
        {
            // Captured before the delete because the row is gone afterwards; this one object fills
            // both images of the log entry.
            var modeloAntigo = DbContext.Obter<OfiCategoriaServicoModel>($"{GetSelectString()} where EMPRESA = {empresa} and CATEGORIA_SERVICO = {categoriaServico}");

            var sql = @"delete from ofi_categoria_servico
                          where empresa = :empresa
                           and CATEGORIA_SERVICO = :categoriaServico";

            DbContext.Execute(sql, new { empresa, categoriaServico });

            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "OFI_CATEGORIA_SERVICO", $"{empresa}-{categoriaServico}", modeloAntigo, modeloAntigo);
        }

        /// <summary>
        /// Unlike GetSelectString, this text already ends in the company filter, so callers
        /// continue it with and.
        /// </summary>
        private string GetSelect(int empresa) =>
            @"select Empresa Empresa, 
                            CATEGORIA_SERVICO CategoriaServico, 
                            CODIGO_H3S CodigoH3S, 
                            COD_NBS CodNBS, 
                            IDENTIFICACAO Identificacao, 
                            DES_CATEGORIA  DesCategoria,
                            CODIGO_MYHONDA CodigoMyLorneren,
                            PERMITE_ALTERAR_TEMPO PermiteAlterarTempo,
                            PERMITE_ALTERAR_VALOR PermiteAlterarValor,
                            TIPO_DIAGNOSTICO  TipoDiagnostico
                       from ofi_categoria_servico where empresa = " + empresa.ToString();

        public bool VerificaBanco(int empresa, int categoriaServico)
        {
            string sql = $"{GetSelect(empresa)} and CATEGORIA_SERVICO = {categoriaServico}";

            // Runs through the Conexao instance rather than DbContext; any matching row makes the
            // result true.
            Conexao conexao = Conexao.GetInstance();

            return conexao.Obter<OfiCategoriaServicoModel>(sql, false) != null;
        }

        public bool PermiteAlterarValorTempo(int empresa, int servico, string tipo)
        {
            var sql = "";

            // Any tipo other than V, null included, reads the time flag.
            if (tipo == "V")
            {
                sql = "Select OCS.PERMITE_ALTERAR_VALOR";
            }
            else
            {
                sql = "Select OCS.PERMITE_ALTERAR_TEMPO";
            }

            sql += @" from OFI_CATEGORIA_SERVICO OCS, OFI_SERVICO OSE
                      where OCS.EMPRESA = OSE.EMPRESA
                        and OCS.CATEGORIA_SERVICO = OSE.CATEGORIA_SERVICO
                        and OSE.EMPRESA = :empresa
                        and OSE.SERVICO = :servico";

            // True only when the flag is exactly S; a service with no matching category, or a null
            // flag, gives false.
            return DbContext.ObterScalar<string>(sql, new { empresa, servico }) == "S";
        }

        public SelRegistro SelRegistroCategoriaServico(OfiCategoriaServicoSelRegistro request)
        {
            var sql = $@"Select CATEGORIA_SERVICO Categoria, 
                                DES_CATEGORIA Descricao
                           from OFI_CATEGORIA_SERVICO
                          where EMPRESA = {request.Empresa}
                          order by CATEGORIA_SERVICO";

            // Single-choice picker over one company's categories, ordered by number, keyed by the
            // Categoria column and preloaded with the request's selected entries.
            SelRegistro sreg = new SelRegistro();
            sreg.fChaveTipoString = false;
            sreg.fCampoChave = "Categoria";
            sreg.fCampoDescricao = "Descrição";
            sreg.fSeparadorCampo = ".";
            sreg.fSeparadorRegistro = ",";
            sreg.Colunas = new[] { "Categoria", "Descrição" };
            sreg.fCommandText = sql;
            sreg.fIndice = 0;
            sreg.fMultiplaEscolha = false;
            sreg.fSelecionados = request.Selecionados;
            sreg.fCaption = "Selecione a Categoria do Serviço";

            sreg.execute();

            return sreg;
        }

        public SelRegistro SelRegistroMdoCategoriaServico(OfiCategoriaServicoMdoSelRegistro request)
        {
            var sql = @"Select EMPRESA Empresa, 
                                CATEGORIA_SERVICO Categoria, 
                                DES_CATEGORIA Descricao
                           from OFI_CATEGORIA_SERVICO ";

            // Without revendas the query has no where clause and lists the categories of every
            // company.
            if (!request.Revendas.IsNullOrEmpty<char>())
            {
                sql += " WHERE " + CNPUtils.SQLEmpresaRevendaCNPUtils(request.Revendas, "Empresa", "", 1, true, false) + " ";
            }

            SelRegistro sreg = new SelRegistro();
            sreg.fChaveTipoString = false;
            // Company and category together form the key because rows from several companies can
            // appear; several entries may be chosen at once.
            sreg.fCampoChave = "Emp;Categoria";
            sreg.fSeparadorCampo = ".";
            sreg.fSeparadorRegistro = ",";
            sreg.Colunas = new[] { "Emp", "Categoria", "Descrição" };
            sreg.fCommandText = sql;
            sreg.fIndice = 0;
            sreg.fMultiplaEscolha = true;
            sreg.fSelecionados = request.Selecionados;
            sreg.fCaption = "Selecione a Categoria do Serviço";

            sreg.execute();

            return sreg;
        }


        public bool PermiteAltValorTempo(int empresa, int servico, string tipo)
        {
            String sql = "SELECT OCS.PERMITE_ALTERAR_TEMPO Valor ";
            // Starts with the time column and switches to the value column only when tipo is V.
            if (tipo == "V") { sql = "SELECT OCS.PERMITE_ALTERAR_VALOR Valor "; }
            sql += @"FROM OFI_CATEGORIA_SERVICO OCS, OFI_SERVICO OS 
                                              WHERE OS.EMPRESA = OCS.EMPRESA 
                                              AND	  OS.CATEGORIA_SERVICO = OCS.CATEGORIA_SERVICO 
                                              AND   OS.EMPRESA = :empresa
                                              AND   OS.SERVICO = :servico ";

            // Unlike PermiteAlterarValorTempo, anything other than N counts as allowed, so a
            // missing service or a null flag returns true; S and null both give true.
            return DbContext.ExecuteScalar<String>(sql, new { empresa, servico }) != "N";
        }

        public List<RennotiaRelMdoResultDtsCategoria> ObtemDadosMdoCategoriaServicos(RennotiaRelMdoParametrosModel parametros)
        {
            var sql = @"SELECT 
                          EMPRESA Empresa,      
                          CATEGORIA_SERVICO CategoriaServico, 
                          DES_CATEGORIA DesCategoria        
                     FROM OFI_CATEGORIA_SERVICO    ";

            if (!parametros.EmpresasRevendas.IsNullOrEmpty<char>())
            {
                sql += " WHERE " + CNPUtils.SQLEmpresaRevendaCNPUtils(parametros.EmpresasRevendas, "Empresa", "", 1, true, false) + " ";
            }

            // The category filter is joined with AND when the company filter has already opened
            // the where clause, and with WHERE otherwise, so either filter works alone or with the
            // other.
            if (!parametros.CategoriaServico.IsNullOrEmpty<char>())
            {
                if (!parametros.EmpresasRevendas.IsNullOrEmpty<char>())
                {
                    // Category keys are read with EMPRESA;CATEGORIA_SERVICO as key columns, a dot
                    // between fields and a comma between records, the same separators the
                    // multi-company picker uses.
                    sql += " AND (" + CNPUtils.SQLChaveCompostaCNPUtils(parametros.CategoriaServico, "EMPRESA;CATEGORIA_SERVICO", ".", ",", "") + ")";
                }
                else
                {
                    sql += " WHERE (" + CNPUtils.SQLChaveCompostaCNPUtils(parametros.CategoriaServico, "EMPRESA;CATEGORIA_SERVICO", ".", ",", "") + ")";
                }
            }

            // Returns one row per category that passes the company and category filters; with
            // neither filter set, every row of the table is returned.
            return DbContext.ObterLista<RennotiaRelMdoResultDtsCategoria>(sql, parametros);
        }
    }
}
