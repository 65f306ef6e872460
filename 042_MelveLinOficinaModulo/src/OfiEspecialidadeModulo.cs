/*
 * Maintains the mechanic specialties in OFI_ESPECIALIDADE and maps their service categories
 * between two forms. The model carries one string property per EnumCategoriaServico member, set to
 * "S" when checked. DeterminarCategoriasServico joins the descriptions of the checked members into
 * the text saved in CATEGORIA_SERVICO_DSDBOOK, and VerificaCategoriasServico sets the properties
 * back from that text after a read. That text reaches the insert and update through the
 * categoriaServico field, so it must be computed first on the same instance. Inserts, updates and
 * deletes are logged through FuncoesGerais.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Dapper;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral;
using System.Reflection;
using MelveLin.Utils.Enums;

namespace MelveLin.Oficina.Modulo
{
    public class OfiEspecialidadeModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Set only by DeterminarCategoriasServico. When no flag is "S", it keeps the value from an
        /// earlier call on this instance, or null if there was none.
        /// </summary>
        private string categoriaServico;

        public List<OfiEspecialidadeModel> GetOfiMntEspecialidades(int empresa, int revenda)
        {
            var query = GetSelectString() + $" where EMPRESA = {empresa} and REVENDA = {revenda} order by ESPECIALIDADE";
            var lista = DbContext.ObterLista<OfiEspecialidadeModel>(query);

            // Fills the per-category "S" properties from the stored text before the list is
            // returned.
            VerificaCategoriasServico(lista);
            
            return lista;
        }

        private static string GetSelectString()
        {
            var query = @"select
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        ESPECIALIDADE as Especialidade,
                        DES_ESPECIALIDADE as DesEspecialidade,
                        ID_VWB_COR_SERVICO as IdVwbCorServico,
                        CATEGORIA_SERVICO_DSDBOOK as CategoriaServicoDSDBook
                      from OFI_ESPECIALIDADE";
            return query;
        }

        /// <summary>
        /// Reads the service color list through Utils.Conexao.GetInstance() rather than this
        /// module's DbContext. It returns the id, the description and the red, green and blue
        /// components.
        /// </summary>
        public List<VWB_CORES_SERVICOModel> GetListaCodigoVw()
        {
            List<VWB_CORES_SERVICOModel> lista = new List<VWB_CORES_SERVICOModel>();

            var query = @"select 
                                    ID as Id,
                                    DESCRICAO as Descricao,
                                    RED as Red,
                                    GREEN as Green,
                                    BLUE as Blue
                                from VWB_CORES_SERVICO 
                                    order by DESCRICAO";
            lista = Utils.Conexao.GetInstance().ObterLista<VWB_CORES_SERVICOModel>(query);

            return lista;
        }

        public void PostOfiMntEspecialidades(OfiEspecialidadeModel model)
        {

            DeterminarCategoriasServico(model);

            string comando = @"insert into OFI_ESPECIALIDADE 
                                    ( EMPRESA , REVENDA , ESPECIALIDADE , DES_ESPECIALIDADE , ID_VWB_COR_SERVICO, CATEGORIA_SERVICO_DSDBOOK )
                                values
                                    (:Empresa, :Revenda, :Especialidade, :DesEspecialidade , :IdVwbCorServico, :categoriaServico)";

            // DynamicParameters takes the model's properties. categoriaServico is added separately
            // because its value comes from the field, not from the model.
            var parametros = new DynamicParameters(model);
            parametros.Add("categoriaServico", this.categoriaServico);

            DbContext.Execute(comando, parameters: parametros, transaction: null, buffered: true);
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "OFI_ESPECIALIDADE", $"{model.Empresa}-{model.Revenda}-{model.Especialidade}", model, model);
        }

        public void PutOfiMntEspecialidades(OfiEspecialidadeModel model, int especialidade)
        {
            // Read by the current key before the change, so the "A" log entry gets the old row.
            // The update can also change ESPECIALIDADE, and the log key uses the new code from the
            // model.
            var selectOld = DbContext.Obter<OfiEspecialidadeModel>($"{GetSelectString()} where EMPRESA = {model.Empresa} and REVENDA = {model.Revenda} and ESPECIALIDADE = {especialidade}");

            DeterminarCategoriasServico(model);

            var command = $@"update OFI_ESPECIALIDADE set
                                        ESPECIALIDADE = :Especialidade,
                                        DES_ESPECIALIDADE = :DesEspecialidade,
                                        ID_VWB_COR_SERVICO = :IdVwbCorServico,
                                        CATEGORIA_SERVICO_DSDBOOK  = :categoriaServico
                                where
                                        EMPRESA = {model.Empresa} and
                                        REVENDA = {model.Revenda} and
                                        ESPECIALIDADE = {especialidade}";

            var parametros = new DynamicParameters(model);
            parametros.Add("categoriaServico", this.categoriaServico);

            DbContext.Execute(command, parameters: parametros, transaction: null, buffered: true);
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "OFI_ESPECIALIDADE", $"{model.Empresa}-{model.Revenda}-{model.Especialidade}", selectOld, model);
        }

        public void DeleteOfiMntEspecialidades(int empresa, int revenda, int especialidade)
        {
            // Read before deleting so the "E" log entry keeps the removed row.
            var model = DbContext.Obter<OfiEspecialidadeModel>($"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and ESPECIALIDADE = {especialidade}");
            var command = $@"delete from OFI_ESPECIALIDADE 
                                where
                                    EMPRESA = {empresa} and
                                    REVENDA = {revenda} and
                                    ESPECIALIDADE = {especialidade}";
            DbContext.Execute(command);
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "OFI_ESPECIALIDADE", $"{empresa}-{revenda}-{especialidade}", model, model);
        }

        public bool VerificaBanco(int empresa, int revenda, int especialidade)
        {
            return ExisteRegistro("OFI_ESPECIALIDADE", $"EMPRESA = {empresa} and REVENDA = {revenda} and ESPECIALIDADE = {especialidade}");
        }

        public List<TipoGenericoModel> GetTiposClassificacaoSolicitacaoVW()
        {
            List<TipoGenericoModel> lista = new List<TipoGenericoModel>();

            // Same source table as GetListaCodigoVw, but only ID and DESCRICAO, mapped to Codigo
            // and Descricao of a generic type.
            var query = @"select 
                                    ID as Codigo,
                                    DESCRICAO as Descricao
                                from VWB_CORES_SERVICO 
                                    order by DESCRICAO";
            lista = Utils.Conexao.GetInstance().ObterLista<TipoGenericoModel>(query);

            return lista;
        }

        /// <summary>
        /// Scans every public property of the model. A string property whose value is exactly "S"
        /// and whose name parses as an EnumCategoriaServico member (case-sensitive) adds that
        /// member's description. For example, with two such properties whose descriptions are D1
        /// and D2, the result is "D1, D2", in the order GetProperties yields them. The text is
        /// stored in the field and also returned.
        /// </summary>
        public string DeterminarCategoriasServico(OfiEspecialidadeModel model)
        {
            var categorias = new List<string>();

            foreach (var prop in model.GetType().GetProperties())
            {
                if (prop.PropertyType == typeof(string) && (string)prop.GetValue(model) == "S" && Enum.TryParse(prop.Name, out EnumCategoriaServico servico))
                {
                    string descricao = servico.ObterDescricao();
                    categorias.Add(descricao);
                }
            }

            if (categorias.Count > 0)
            {
                this.categoriaServico = String.Join(", ", categorias);
            }

            return this.categoriaServico;
        }

        /// <summary>
        /// Reverse of DeterminarCategoriasServico: for each item with category text, every enum
        /// member whose description occurs in that text as a substring sets the property named like
        /// the member to "S". The model needs a property for each member, because the result of
        /// GetProperty is used directly. Items are changed in place and the same list is returned.
        /// </summary>
        public List<OfiEspecialidadeModel> VerificaCategoriasServico(List<OfiEspecialidadeModel> model)
        {
            foreach (var item in model)
            {
                if (!String.IsNullOrEmpty(item.CategoriaServicoDSDBook))
                {
                    foreach (EnumCategoriaServico value in Enum.GetValues(typeof(EnumCategoriaServico)))
                    {
                        string desc = value.ObterDescricao();

                        if (item.CategoriaServicoDSDBook.Contains(desc))
                        {
                            item.GetType().GetProperty(value.ToString()).SetValue(item, "S");
                        }
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Category checkboxes are shown only for the "RENNOTIA" brand, and only when RENNOTIA_PARAMETRO has
        /// INTEGRA_AGENDA_DSD_BOOK = 'S'. If the value is missing or null, it counts as 'N'.
        /// </summary>
        public bool MostrarCheckboxesCategoriasServico(int empresa, int revenda)
        {
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();

            if (gerRevendaModulo.ObterMarca(empresa, revenda) == "RENNOTIA")
            {
                var query = @"SELECT INTEGRA_AGENDA_DSD_BOOK
                             FROM RENNOTIA_PARAMETRO
                             WHERE EMPRESA = :empresa 
                             AND REVENDA = :revenda
                ";

                // Only an uppercase 'S' returns true; any other character, including 's', counts
                // as off.
                var result = DbContext.ObterScalar<char?>(query, new { empresa, revenda });
                return result.GetValueOrDefault('N') == 'S';
            }

            return false;
        }

        /// <summary>
        /// Single-choice lookup over the specialties of one empresa and revenda, with code and
        /// description columns and the caller's preselected keys.
        /// </summary>
        public static SelRegistro SelRegistro(int empresa, int revenda, string selecionados = "", short opcao = 0)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Cód.";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new string[] { "Cód.", "Descrição" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = selecionados;
            selRegistro.fCommandText = $@"SELECT ESPECIALIDADE,
                                         DES_ESPECIALIDADE
                                    FROM OFI_ESPECIALIDADE 
                                   WHERE EMPRESA = {empresa} 
                                     AND REVENDA = {revenda} 
                                ORDER BY ESPECIALIDADE";

            // With opcao 1, the key field names both columns joined by ';'. Any other value keeps
            // the code alone.
            if (opcao == 1)
            {
                selRegistro.fCampoChave = "Cód.;Descrição";
            }

            selRegistro.execute();
            return selRegistro;
        }
    }
}
