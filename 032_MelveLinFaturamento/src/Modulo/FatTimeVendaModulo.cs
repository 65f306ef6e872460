/*
 * Maintains sales teams (FAT_TIME_VENDA) for each company and dealer, and lists the salespeople on
 * them. The create, read, update and delete methods and the team queries run through the inherited
 * DbContext with bound parameters. The two database pickers place the filter values into SQL text
 * and run a SelRegistro. ObterListaTimeVendaUsuario limits the teams to those stored in a user's
 * TIMES_VENDAS field, which it reads through GerUsuarioModulo. SelRegistroTimeVendasUsuario shows
 * that in-memory list in a picker instead of querying again.
 */
using MelveLin.Utils;
using MelveLin.DTO.Models.Faturamento;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Faturamento.Modulo
{
    public class FatTimeVendaModulo : BaseModulo
    {
        /// <summary>
        /// Returns all teams of one company and dealer, active or not, ordered by team number.
        /// </summary>
        public List<FatTimeVendaModel> Get(int empresa, int revenda)
        {
            var sql = @"SELECT EMPRESA as Empresa, 
                               REVENDA as Revenda, 
                               TIME_VENDA as TimeVenda,
                               DES_TIME_VENDA as DesTimeVenda,
                               ATIVO as Ativo
                        FROM FAT_TIME_VENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda ORDER BY TIME_VENDA";

            return DbContext.ObterLista<FatTimeVendaModel>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// Takes every column from the model through matching named parameters, ATIVO included.
        /// </summary>
        public void Insert(FatTimeVendaModel model)
        {
            var sql = @"INSERT INTO FAT_TIME_VENDA (EMPRESA, REVENDA, TIME_VENDA, DES_TIME_VENDA, ATIVO) 
                                       VALUES (:Empresa, :Revenda, :TimeVenda, :DesTimeVenda, :Ativo)";

            DbContext.Execute(sql, model);
        }

        /// <summary>
        /// timeVendaAux is the team's current number and model.TimeVenda is the new one, so the key
        /// itself can change. For example, timeVendaAux 5 with TimeVenda 8 renumbers team 5 as 8
        /// and also updates its description and ATIVO.
        /// </summary>
        public void Update(FatTimeVendaModel model, int timeVendaAux)
        {
            var sql = @"UPDATE FAT_TIME_VENDA set TIME_VENDA = :TimeVenda, DES_TIME_VENDA = :DesTimeVenda, ATIVO = :Ativo 
                            WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TIME_VENDA = :timeVendaAux";

            // Builds an anonymous object because timeVendaAux is not a property of the model.
            DbContext.Execute(sql, new
            {
                model.Empresa,
                model.Revenda,
                model.TimeVenda,
                model.DesTimeVenda,
                model.Ativo,
                timeVendaAux
            });
        }

        public void Delete(int empresa, int revenda, int timeVenda)
        {
            var sql = @"DELETE FROM FAT_TIME_VENDA 
                                WHERE EMPRESA = :empresa AND 
                                REVENDA = :revenda AND 
                                TIME_VENDA = :timeVenda";

            DbContext.Execute(sql, new { empresa, revenda, timeVenda });
        }

        /// <summary>
        /// Lists the salespeople assigned to one team, ordered by name. A salesperson whose
        /// department has no GER_DEPARTAMENTO row for the same company and dealer is dropped by the
        /// join.
        /// </summary>
        public List<TimeVendaVendedores> GetTimeVendaVendedores(int empresa, int revenda, int timeVenda)
        {
            var sql = @"Select FVE.VENDEDOR as Vendedor, 
                                FVE.USUARIO as Usuario, 
                                FVE.NOME as Nome, 
                                GDE.NOME as NomeDepartamento 
                        from FAT_TIME_VENDA FTV, FAT_VENDEDOR FVE, GER_DEPARTAMENTO GDE 
                            where FTV.EMPRESA = :empresa and FTV.REVENDA = :revenda and FTV.TIME_VENDA = :timeVenda and FVE.EMPRESA = FTV.EMPRESA and FVE.REVENDA = FTV.REVENDA and FVE.TIME_VENDA = FTV.TIME_VENDA and GDE.EMPRESA = FVE.EMPRESA and GDE.REVENDA = FVE.REVENDA and GDE.DEPARTAMENTO = FVE.DEPARTAMENTO order by FVE.NOME";

            return DbContext.ObterLista<TimeVendaVendedores>(sql, new { empresa, revenda, timeVenda });
        }

        /// <summary>
        /// Picker of active salespeople who are not yet on the team in pFiltro, showing number,
        /// user, name and department; nothing is preselected.
        /// </summary>
        public SelRegistro SelRegistroVendedor(SelRegistroTimeVendaVendedor pFiltro, bool MutiplaEscolha = true)
        {
            // The key combines Vendedor and Nome. The IS NULL test is needed because the !=
            // comparison fails for a salesperson with no team, who would otherwise be hidden.
            var selRegistro = new SelRegistro()
            {
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fChaveTipoString = false,
                fCampoChave = "Vendedor;Nome",
                fCampoDescricao = "Nome",
                Colunas = new string[] { "Vendedor", "Usuário", "Nome", "Departamento" },
                fCommandText = $@"Select FVE.VENDEDOR, FVE.USUARIO, FVE.NOME, GDE.NOME NOME_DEPARTAMENTO
                                               from FAT_VENDEDOR FVE, GER_DEPARTAMENTO GDE
                                              where FVE.EMPRESA      = {pFiltro.Empresa}
                                                and FVE.REVENDA      = {pFiltro.Revenda}
                                                and FVE.ATIVO        = 'S'
                                                and GDE.EMPRESA      = FVE.EMPRESA
                                                and GDE.REVENDA      = FVE.REVENDA
                                                and GDE.DEPARTAMENTO = FVE.DEPARTAMENTO
                                                and (FVE.TIME_VENDA != {pFiltro.TimeVenda} or FVE.TIME_VENDA is null)
                                              order by FVE.NOME ",
                fIndice = 0,
                fMultiplaEscolha = MutiplaEscolha,
                fSelecionados = null,
            };
            selRegistro.execute();

            return selRegistro;
        }
        /// <summary>
        /// Picker of one company's teams across the dealers chosen in pFiltro, with the dealer list
        /// passed through SQLHigenizaInParametroInt. Each entry is keyed by dealer and team
        /// together, matching the columns the team is filtered by elsewhere.
        /// </summary>
        public SelRegistro SelRegistroTimeVendaRevenda(SelRegistroTimeVendaRevendas pFiltro, bool MutiplaEscolha = true)
        {
            var selRegistro = new SelRegistro()
            {
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fChaveTipoString = false,
                fCampoChave = "Revenda;Time",
                fCampoDescricao = "",
                fCaption = "Seleção de Times de Venda",
                Colunas = new string[] { "Revenda", "Time", "Nome" },
                fCommandText = $@"Select REVENDA, TIME_VENDA, DES_TIME_VENDA 
                     from FAT_TIME_VENDA
                    where EMPRESA = {pFiltro.Empresa}
                      and REVENDA IN ({pFiltro.RevendasSelecionadas.SQLHigenizaInParametroInt("Revendas", ",", ",")})",
                fIndice = 0,
                fMultiplaEscolha = MutiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Returns the teams of one company and dealer that the given user may see.
        /// </summary>
        public List<FatTimeVendaChaveValorModel> ObterListaTimeVendaUsuario(int empresa, int revenda, int usuario)
        {
            var usuarioRepositorio = new GerUsuarioModulo();

            // Reads TIMES_VENDAS as a string that is later used as a list of team numbers; a blank
            // value means no restriction.
            var timesVenda = usuarioRepositorio.ObterCampo<string>(usuario, "TIMES_VENDAS");

            string sql = @"SELECT
                                    TIME_VENDA TimeVenda,
                                    DES_TIME_VENDA DesTimeVenda
                                FROM
                                    FAT_TIME_VENDA
                                WHERE
                                    EMPRESA = :Empresa
                                    AND REVENDA = :Revenda";

            // When no teams are stored, every team of the company and dealer is returned.
            // Otherwise a value such as "2,4" appends TIME_VENDA IN (...) with that list, after it
            // passes through SQLHigenizaInParametroInt.
            if (!string.IsNullOrWhiteSpace(timesVenda))
            {
                sql += $@"  AND TIME_VENDA IN ({timesVenda.SQLHigenizaInParametroInt("Times Vendas")})";
            }

            return DbContext.ObterLista<FatTimeVendaChaveValorModel>(sql, new
            {
                empresa,
                revenda
            });
        }

        /// <summary>
        /// Builds a picker over a fixed list rather than a database query, so it shows exactly the
        /// teams that ObterListaTimeVendaUsuario allows.
        /// </summary>
        public SelRegistroListaFixa<FatTimeVendaChaveValorModel> SelRegistroTimeVendasUsuario(FatTimeVendaSelRegistroUsuario pFiltro)
        {
            var selRegistro = new SelRegistroListaFixa<FatTimeVendaChaveValorModel>()
            {
                fIndice = 0,
                fChaveTipoString = false,
                fCaption = "Seleção de vendedores",
                fCampoChave = "Time",
                Colunas = new string[] { "Time", "Nome" },
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };

            var listaFixa = ObterListaTimeVendaUsuario(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Usuario);
            // Names the properties of the list items in the same order as Colunas (Time, Nome).
            var campos = new List<string>()
            {
               "TimeVenda","DesTimeVenda"
            };

            return selRegistro.SelRegistroDadosMocados(listaFixa, campos, selRegistro);
        }
    }
}
