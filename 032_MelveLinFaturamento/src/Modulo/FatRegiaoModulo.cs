/*
 * Serves region data from FAT_REGIAO to lists and selection dialogs. Its methods return all
 * regions, or only the regions a salesperson does not yet have. Others return the regions tied to
 * given users when any exist, or a SelRegistro selector whose query and columns depend on an
 * index. FatRegiaoVendedorModulo supplies the salesperson-region links used for filtering.
 */
using System.Collections.Generic;

using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using CNPComponentes = MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    public class FatRegiaoModulo : BaseModulo
    {
        /// <summary>
        /// Instance used by GetFatRegiaoVendedor to load the salesperson's current regions.
        /// </summary>
        FatRegiaoVendedorModulo moduloFatRegiaoVendedor = new FatRegiaoVendedorModulo();
        /// <summary>
        /// Column list shared by the region queries, with aliases matching FatRegiaoModel. It ends
        /// in a space so a where clause can follow.
        /// </summary>
        private const string SQL_FROM_REGIAO = @"select FR.REGIAO as Regiao,
                                                FR.DES_REGIAO as DesRegiao,
                                                FR.UF,
                                                FR.INDICE_GARANTIA as IndiceGarantia,
                                                FR.INDICE_REPOSICAO as IndiceReposicao,
                                                FR.INDICE_PARADA as IndiceParada,
                                                FR.INDICE_COMPLEMENTAR as IndiceComplementar
                                           from FAT_REGIAO FR ";
        /// <summary>
        /// All regions with a code, ordered by description; any failure is rethrown as
        /// BeltaroException with the message prefixed.
        /// </summary>
        public List<FatRegiaoModel> GetFatRegiao()
        {
            try
            {
                var mSQLcommand = @"select FR.REGIAO as Regiao,
                                                FR.DES_REGIAO as DesRegiao,
                                                FR.UF,
                                                FR.INDICE_GARANTIA as IndiceGarantia,
                                                FR.INDICE_REPOSICAO as IndiceReposicao,
                                                FR.INDICE_PARADA as IndiceParada,
                                                FR.INDICE_COMPLEMENTAR as IndiceComplementar
                                           from FAT_REGIAO FR  where FR.REGIAO IS NOT NULL order by FR.DES_REGIAO";
                // This read goes through Conexao.GetInstance() instead of DbContext, and it
                // repeats the SQL_FROM_REGIAO columns inline.
                return Conexao.GetInstance().ObterLista<FatRegiaoModel>(mSQLcommand, true);
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Falha ao carregar regiões. " + ex.Message);
            }
        }
        /// <summary>
        /// Returns the regions the salesperson is not yet linked to. Each region is compared by
        /// Regiao against every link. For example, regions 1, 2 and 3 with a link to 2 give back 1
        /// and 3. The cost is one inner pass per region.
        /// </summary>
        public List<FatRegiaoModel> GetFatRegiaoVendedor(int empresa, int revenda, int vendedor)
        {
            List<FatRegiaoModel> listaFatRegiaoModel = DbContext.ObterLista<FatRegiaoModel>(SQL_FROM_REGIAO + " where FR.REGIAO IS NOT NULL order by FR.DES_REGIAO", new { });
            List<FatRegiaoVendedorMnt> listaFatRegiaoVendedor = moduloFatRegiaoVendedor.GetVendedorRegiao(empresa, revenda, vendedor);

            List<FatRegiaoModel> listaRetorno = new List<FatRegiaoModel>();

            bool regiaoJaPossui = false;

            foreach (FatRegiaoModel modelRegiao in listaFatRegiaoModel)
            {
                foreach (FatRegiaoVendedorMnt modeFatRegiaoVendedor in listaFatRegiaoVendedor)
                {
                    if (modelRegiao.Regiao == modeFatRegiaoVendedor.Regiao)
                    {
                        regiaoJaPossui = true;
                        break;
                    }
                }
                if (!regiaoJaPossui)
                {
                    listaRetorno.Add(modelRegiao);
                }
                // The flag is reset after each region. Without the reset, every region after the
                // first match would be skipped too.
                regiaoJaPossui = false;
            }
            return listaRetorno;
        }

        /// <summary>
        /// Builds a selector whose defaults are an integer key column "Cód.", ';' between fields
        /// and ',' between records. The indice argument swaps the query and columns for cases 1 to
        /// 3; any other value keeps the defaults. The selector runs before it is returned.
        /// </summary>
        public CNPComponentes.SelRegistro SelRegistroFatRegiao(SelRegistroFatRegiaoModel pFiltro,
            bool multiplaEscolha = false, int indice = 0)
        {
            CNPComponentes.SelRegistro SelRegistroFatRegiao = new CNPComponentes.SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = "select REGIAO, DES_REGIAO, UF from FAT_REGIAO where REGIAO is not null",
                Colunas = new string[] { "Cód.", "Descrição Região", "UF" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            switch (indice)
            {
                case 1:
                    // Case 1 drops the UF column and the REGIAO not-null filter of the default
                    // query.
                    SelRegistroFatRegiao.Colunas = new string[] { "Região", "Descrição" };
                    SelRegistroFatRegiao.fCommandText = "select REGIAO, DES_REGIAO from FAT_REGIAO";
                    SelRegistroFatRegiao.fCampoChave = "Região";
                    break;
                case 2:
                    // Without a Vendedor filter, the clause is "where" followed straight by the
                    // join conditions. With one, it becomes "where FVE.USUARIO in (...) and", then
                    // the join conditions. So both forms produce valid SQL.
                    string where = "where ";

                    if (!string.IsNullOrEmpty(pFiltro.Vendedor))
                    {
                        where = "where " + " FVE.USUARIO in (" + CNPComponentes.CNPUtils
                            .SQLHigenizaInParametroInt(pFiltro.Vendedor, "VENDEDOR", ",") + ") and";
                    }
                    SelRegistroFatRegiao.Colunas = new string[] { "Região", "Descrição" };
                    SelRegistroFatRegiao.fCommandText = "select REGIAO, DES_REGIAO from FAT_REGIAO" +
                        @"
                                                   where REGIAO in (Select FRV.REGIAO
                                                   from FAT_VENDEDOR FVE, FAT_REGIAO_VENDEDOR FRV
                                                    " + where + @"
                                                      FRV.EMPRESA  = FVE.EMPRESA
                                                     and FRV.REVENDA  = FVE.REVENDA
                                                   and FRV.VENDEDOR = FVE.VENDEDOR)
                                                ";
                    SelRegistroFatRegiao.fCampoChave = "Região";
                    break;
                // Case 3 keeps the default query text without the not-null filter and sets
                // "Descrição" as the description field.
                case 3:
                    SelRegistroFatRegiao.Colunas = new string[] { "Região", "Descrição", "Uf" };
                    SelRegistroFatRegiao.fCommandText = "select REGIAO, DES_REGIAO, UF from FAT_REGIAO";
                    SelRegistroFatRegiao.fCampoChave = "Região";
                    SelRegistroFatRegiao.fCampoDescricao = "Descrição";
                    break;
            }
            // Runs only after the switch, so the selector works with the settings of the chosen
            // case.
            SelRegistroFatRegiao.execute();
            return SelRegistroFatRegiao;
        }

        /// <summary>
        /// If any of the given users has a region link, the list is limited to the regions of those
        /// users; otherwise it holds every region. In both cases it is ordered by description.
        /// </summary>
        public List<FatRegiaoUsuarioVendedorModel> ObterListaRegiaoUsuarioVendedor(string usuarioVendedor)
        {
            bool existeRegiaoVendedor = new FatRegiaoVendedorModulo().ExisteVendedorComRegiao(usuarioVendedor);

            var mSQLCommand = @"SELECT
	                                REGIAO Regiao,
	                                DES_REGIAO DesRegiao
                                FROM
	                                FAT_REGIAO";

            if (existeRegiaoVendedor)
            {
                // The user list is passed through SQLHigenizaInParametroInt and concatenated into
                // the IN clause, not bound as a parameter.
                mSQLCommand += @" WHERE REGIAO IN (SELECT
		                                            FRV.REGIAO
	                                            FROM
		                                            FAT_VENDEDOR FVE,
			                                        FAT_REGIAO_VENDEDOR FRV
	                                            WHERE
		                                            FVE.USUARIO IN (" + CNPComponentes.CNPUtils.SQLHigenizaInParametroInt(usuarioVendedor, "usuarioVendedor", ",") + @")
			                                        AND FRV.EMPRESA = FVE.EMPRESA
			                                        AND FRV.REVENDA = FVE.REVENDA
			                                        AND FRV.VENDEDOR = FVE.VENDEDOR)";
            }

            mSQLCommand += @" ORDER BY DES_REGIAO";

            return DbContext.ObterLista<FatRegiaoUsuarioVendedorModel>(mSQLCommand);
        }

        /// <summary>
        /// Builds a fixed-list selector over the rows from ObterListaRegiaoUsuarioVendedor instead
        /// of running its own query. Its settings come from pFiltro.
        /// </summary>
        public CNPComponentes.SelRegistroListaFixa<FatRegiaoUsuarioVendedorModel> SelRegistroRegiaoUsuarioVendedor(FatRegiaoSelRegistroUsuarioVendedorModel pFiltro)
        {
            CNPComponentes.SelRegistroListaFixa<FatRegiaoUsuarioVendedorModel> SelRegistro = new CNPComponentes.SelRegistroListaFixa<FatRegiaoUsuarioVendedorModel>
            {
                fIndice = 0,
                fChaveTipoString = false,
                fCaption = "Seleção de regiões",
                fCampoChave = "Região",
                Colunas = new string[] { "Região", "Descrição" },
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            var regioes = this.ObterListaRegiaoUsuarioVendedor(pFiltro.UsuarioVendedor);

            // Search works on model property names, not on the display captions set in Colunas.
            List<string> colunasBusca = new List<string> { "Regiao", "DesRegiao" };

            // SelRegistro is both the receiver and an argument, so the call fills the same
            // selector it returns.
            return SelRegistro.SelRegistroDadosMocados(regioes, colunasBusca, SelRegistro);
        }
    }
}
