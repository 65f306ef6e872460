/*
 * Builds two multi-choice selection lists for the chart reports: a company/branch picker whose
 * query depends on the user's permission and group, and a fixed list of chart options.
 * SelecionaBandeira first checks permission 284. It then reads the user's group from GER_USUARIO
 * to choose between every branch of the company and only the branches tied to the user in
 * GER_USUARIO_MENU, configures a SelRegistro with that query and runs it. ObterSelRegistroGraficos
 * builds its choices in memory instead of querying.
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.VEP.Modulo
{
    public partial class GraficosRelatoriosModulo : BaseModulo
    {
        /// <summary>
        /// Helper that supplies the permission check in SelecionaBandeira.
        /// </summary>
        readonly FuncoesGerais funcoesGerais = new();

        /// <summary>
        /// Returns a selector over the company/branch pairs of the company in dados, carrying the
        /// caller's current choices.
        /// </summary>
        public SelRegistro SelecionaBandeira(SelRegistroEmpresaRevenda dados)
        {
            SelRegistro registro = new();

            // Without permission 284 the method returns a fresh, unconfigured SelRegistro and
            // never runs a query, so callers get an empty selector rather than an error.
            if (!funcoesGerais.PermissaoFuncao(dados.Usuario, 284))
            {
                return registro;
            }

            var sql = "select GRUPO from GER_USUARIO where USUARIO = :Usuario";
            // The group comes back as a string. Null or empty means the user has no group, which
            // both the check below and the branch query treat differently from group 0.
            var grupo = DbContext.Obter<string>(sql, new
            {
                Usuario = dados.Usuario
            });

            // A user who belongs to any group must have a branch in the request, otherwise a
            // warning-status BeltaroException stops the selection. Users without a group skip this
            // check.
            if (!string.IsNullOrEmpty(grupo))
            {
                if (dados.Revenda == null)
                {
                    throw new BeltaroException("A Revenda deve ser informada.", string.Empty, null, CodigoStatusWarning);
                }
            }
                // Group 0 lists every branch of the company. Any other group, or none, lists only the
                // branches tied to the user in GER_USUARIO_MENU for that company.
                if (!string.IsNullOrEmpty(grupo) && grupo.ToInt() == 0)
                {
                    sql = $@"select EMPRESA, REVENDA, NOME_FANTASIA 
										  from GER_REVENDA
									where EMPRESA = {dados.Empresa}
									order by EMPRESA, REVENDA";
                }
                else
                {
                    sql = $@"select GR.EMPRESA, GR.REVENDA, GR.NOME_FANTASIA  
										  from GER_REVENDA GR 
										 where GR.REVENDA in (select distinct GUM.REVENDA 
														from GER_USUARIO_MENU GUM 
													    where GUM.EMPRESA = {dados.Empresa}
														      and GUM.USUARIO =  {dados.Usuario}
															  and GUM.EMPRESA = GR.EMPRESA 
															  and GUM.REVENDA = GR.REVENDA) 
									 order by GR.REVENDA";
                }
            // The key is made of the Empresa and Revenda columns, with "." as field separator and
            // "," as record separator; fChaveTipoString false marks the key as non-string.
            registro.fCampoChave = "Empresa;Revenda";
            registro.fCaption = "Seleção de Empresa/Revenda";
            registro.fSeparadorCampo = ".";
            registro.fSeparadorRegistro = ",";
            registro.fChaveTipoString = false;
            // The third header reads Razão Social but is filled by NOME_FANTASIA, the third column
            // of either query.
            registro.Colunas = new string[] { "Empresa", "Revenda", "Razão Social" };
            registro.fCommandText = sql;
            registro.fMultiplaEscolha = true;
            registro.fSelecionados = dados.Selecionados;
            registro.fIndice = 0;

            // Executes the configured query; every setting above is assigned before this call.
            registro.execute();
            return registro;
        }

        /// <summary>
        /// Returns the fixed list of 22 chart options, coded 1 to 22, as a multi-choice selector
        /// keyed by Código.
        /// </summary>
        public SelRegistroListaFixa<SelRegistroListaFixaModel> ObterSelRegistroGraficos()
        {
            // fIndice is 1 here against 0 in the branch selector, and the key is numeric since
            // fChaveTipoString is false.
            var registro = new SelRegistroListaFixa<SelRegistroListaFixaModel>
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 1,
                fMultiplaEscolha = true
            };
            // Each option pairs a numeric code with its label; the codes run 1 to 22 without gaps
            // and must stay unique because the list is keyed on Código.
            var dados = new List<SelRegistroListaFixaModel> {
                new SelRegistroListaFixaModel(1, "Participação de Vendas:"),
                new SelRegistroListaFixaModel(2, "Volume de Vendas - Balcão x Oficina"),
                new SelRegistroListaFixaModel(3, "Faturamento vs Lucro Bruto em Vendas Balcão"),
                new SelRegistroListaFixaModel(4, "Faturamento por Força de Vendas - Balcão"),
                new SelRegistroListaFixaModel(5, "Vendas Balcão - Objetivo vs Realizado"),
                new SelRegistroListaFixaModel(6, "Vendas Balcão - Objetivo vs Realizado de Faturamento dos Balconistas"),
                new SelRegistroListaFixaModel(7, "Vendas Balcão - Objetivo vs Realizado de Faturamento de Tele-Peças"),
                new SelRegistroListaFixaModel(8, "Vendas Balcão - Objetivo vs Realizado de Faturamento dos Vendedores Externos"),
                new SelRegistroListaFixaModel(9, "Lucro Bruto Balcão - Objetivo vs Realizado"),
                new SelRegistroListaFixaModel(10, "Lucro Bruto Balcão - Objetivo vs Realizado Lucro Bruto Tele-Peças"),
                new SelRegistroListaFixaModel(11, "Lucro Bruto Balcão - Objetivo vs Realizado Lucro Bruto Balconistas"),
                new SelRegistroListaFixaModel(12, "Lucro Bruto Balcão - Objetivo vs Realizado Lucro Bruto dos Vendedores Externos"),
                new SelRegistroListaFixaModel(13, "Vendas Balcão - Ticket Média"),
                new SelRegistroListaFixaModel(14, "Vendas Balcão - Ticket Médio por Força de Vendas"),
                new SelRegistroListaFixaModel(15, "Vendas Balcão - Segmentação"),
                new SelRegistroListaFixaModel(16, "Vendas Balcão - Vendas Perdidas"),
                new SelRegistroListaFixaModel(17, "Vendas Balcão - Lucro Bruto Segmentado"),
                new SelRegistroListaFixaModel(18, "Vendas Balcão - Participação no Lucro Bruto"),
                new SelRegistroListaFixaModel(19, "Fornecedores de Peças"),
                new SelRegistroListaFixaModel(20, "Estoque de Peças"),
                new SelRegistroListaFixaModel(21, "Nível de Obsolência"),
                new SelRegistroListaFixaModel(22, "Vendas por Vendedor - Faturamento TOP 10")
            };

            // Hands the in-memory list to SelRegistroDadosMocados with the field names codigo and
            // descricao for its two columns; no database query is involved.
            return registro.SelRegistroDadosMocados(dados, new List<string>() { "codigo", "descricao" }, registro);
        }
    }
}
