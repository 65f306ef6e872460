using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Classe que recebera os métodos e consultas que a API da FaaECommerce irá usar com o endpoint de FatObjetivoGas.
    /// </summary>
    public class FaaFatObjetivoGasModulo : BaseModulo
    {

        /// <summary>
        ///  <c> Selecionados </c>
        ///  <example>
        ///  <c> public string Selecionados{ get; set; } </c>
        ///  </example>
        /// </summary>
        public string? Selecionados { get; set; }

        /// <summary>
        ///  <c> SelRegistroBuscaVendedores </c>
        ///  <example>
        ///  <c> public SelRegistro SelRegistroBuscaVendedores(FaaFatObjetivoGasModulo pFiltro, bool multiplaEscolha, int empresa, int revenda, int? gerente, string timeVenda) { } </c>
        ///  </example>
        /// </summary>
        public SelRegistro SelRegistroBuscaVendedores(FaaFatObjetivoGasModulo pFiltro, bool multiplaEscolha, int empresa, int revenda, int? gerente, string timeVenda)
        {
            // Only sellers whose department is marked with IDENTIFICACAO 'V' in the same company
            // and dealership are listed.
            string cText = $@"select FVE.VENDEDOR, FVE.NOME  from FAT_VENDEDOR FVE
                   where FVE.EMPRESA = {empresa}
                   and FVE.REVENDA = {revenda}
                   and FVE.DEPARTAMENTO in (select DEP.DEPARTAMENTO from GER_DEPARTAMENTO DEP
                                         where DEP.EMPRESA = FVE.EMPRESA
                                           and DEP.REVENDA = FVE.REVENDA 
                                           and DEP.IDENTIFICACAO = 'V')";
            
            // With a manager given, only sellers linked to users whose GERENTE is that manager are
            // kept.
            if (gerente != null)
            {
                cText += $@" and FVE.USUARIO in (select UU.USUARIO 
                                       from GER_USUARIO UU 
                                       where UU.GERENTE = {gerente})";
            }
            // timeVenda is a comma-separated list of sales-team codes. Empty or null means no team
            // filter.
            if (!timeVenda.IsNullOrEmpty())
            {
                // Non-numeric entries are dropped, so only integers are placed in the IN list. For
                // example, "3,x,7" becomes "3,7".
                var times = string.Join(",", timeVenda.Split(",")
                    .Where(time => int.TryParse(time, out _))
                    .Select(time => int.Parse(time)));
                // The time codes were already reduced to integers above, so they are concatenated
                // directly into the SQL.
                cText += " and FVE.TIME_VENDA in (" + times + ")";
            }
            // The key is numeric (fChaveTipoString false), and selections are separated by ","
            // with fields joined by ".". Previously chosen keys come from pFiltro.Selecionados.
            SelRegistro oSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Codigo",
                fCampoDescricao = "Descricao",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = cText,
                Colunas = new string[2] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            oSelRegistro.execute();

            return oSelRegistro;

        }

        /// <summary>
        ///  <c> SelRegistroTimeVenda </c>
        ///  <example>
        ///  <c> public SelRegistro SelRegistroTimeVenda(FaaFatObjetivoGasModulo pFiltro, bool multiplaEscolha, int empresa, int revenda) { } </c>
        ///  </example>
        /// </summary>
        public SelRegistro SelRegistroTimeVenda(FaaFatObjetivoGasModulo pFiltro, bool multiplaEscolha, int empresa, int revenda)
        {
            string cText = $@"Select TIME_VENDA, DES_TIME_VENDA 
                     from FAT_TIME_VENDA
                    where EMPRESA = {empresa}
                      and REVENDA = {revenda}";

            // Same list layout as the seller lookup. Keys are the numeric team codes from
            // TIME_VENDA.
            SelRegistro oSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Time",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = cText,
                Colunas = new string[2] { "Time", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            oSelRegistro.execute();

            return oSelRegistro;

        }

        /// <summary>
        ///  <c> SelRegistroGerente </c>
        ///  <example>
        ///  <c> public SelRegistro SelRegistroGerente(FaaFatObjetivoGasModulo pFiltro, bool multiplaEscolha) { } </c>
        ///  </example>
        /// </summary>
        public SelRegistro SelRegistroGerente(FaaFatObjetivoGasModulo pFiltro, bool multiplaEscolha)
        {
            // Managers are the users with STATUS 'G'.
            string cText = $@"select USUARIO, NOME from GER_USUARIO 
                            where STATUS = 'G'";
            SelRegistro oSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = cText,
                Colunas = new string[2] { "Código", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            oSelRegistro.execute();

            return oSelRegistro;

        }

        /// <summary>
        /// <para> Post objetivo Vw </para>
        /// </summary>
        /// <param name="dadosVw">Dados a serem inseridos</param>
        /// <exception cref="MelveLin.ExceptionManager.BeltaroException">É estourada caso a marca da revenda não seja VW, também é estourada caso a Semana e Mês estejam vindos ambos como nullo, ou ambos como não nulo</exception>
        public void PostObjetivoVw(VwbObjetivoRseBase dadosVw)
        {
            // Loads the dealership for this company and dealership code so its brand can be
            // checked.
            GerRevendaModulo grm = new(dadosVw.Empresa, dadosVw.Revenda);
            // Only dealerships whose brand is exactly "VW" may use the VWB_OBJETIVO_RSE table. Any
            // other brand throws before any SQL runs.
            if (grm.Marca == "VW")
            {
                string cText = $@"delete from VWB_OBJETIVO_RSE 
                              where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and VENDEDOR = :Vendedor
                              and ANO = :Ano";

                // Week and month are mutually exclusive and one of them is required. The check
                // runs before any SQL, so bad input deletes nothing.
                if (dadosVw.Semana != null && dadosVw.Mes != null)
                {
                    throw new BeltaroException("Erro no input Semana e Mês, ambos possuem informações");
                }
                else if (dadosVw.Semana != null) { cText += $" and SEMANA = :Semana"; }
                else if (dadosVw.Mes != null) { cText += $" and MES = :Mes"; }
                else { throw new BeltaroException("Erro no input Semana e Mês, um deles precisa ser preenchido"); }

                // The matching row for this seller, year and week or month is deleted first, so
                // the insert below replaces the goal instead of adding a second one for the same
                // period.
                DbContext.Execute(cText, dadosVw);

                // The new ID is one above the highest ID in VWB_OBJETIVO_RSE, which gives 1 when
                // that table is empty. The ternary fills only the period that was given. For
                // example, Semana = 12 stores SEMANA 12 with MES null, and Mes = 3 stores SEMANA
                // null with MES 3.
                cText = $@"insert into VWB_OBJETIVO_RSE 
                          (ID, 
                          EMPRESA,
                          REVENDA,
                          VENDEDOR,
                          ANO, 
                          SEMANA,
                          MES, 
                          TELCNP, 
                          TELACP, 
                          CLIENTE_OFICINA, 
                          ESPONTANEOS, 
                          RETORNO, 
                          NECESSIDADES, 
                          TEST_DRIVE, 
                          NEGOCIACAO, 
                          VENDAS_SHOWROOM, 
                          VENDAS_TOTAIS, 
                          VENDAS_FINANCIAMENTO)
                          values(
                          (select coalesce(max(ID),0) + 1 from VWB_OBJETIVO_RSE), 
                          :Empresa, 
                          :Revenda, 
                          :Vendedor, 
                          :Ano, " + (dadosVw.Semana != null ? ":Semana,null," : "null,:Mes,") + @"

                    :Telcnp,
                    :Telacp,
                    :ClienteOficina,
                    :Espontaneos,
                    :Retorno,
                    :Necessidades,
                    :TestDrive,
                    :Negociacao,
                    :VendasShowroom,
                    :VendasTotais,
                    :VendasFinanciamento)

                ";
                DbContext.Execute(cText, dadosVw);
            }
            else
            {
                throw new BeltaroException("Marca não é igual a VW");
            }
        }

        /// <summary>
        /// <para> Post objetivo </para>
        /// </summary>
        /// <param name="listaDadosOrigem">Dados a serem inseridos</param>
        /// <exception cref="MelveLin.ExceptionManager.BeltaroException">É estourada caso a a Semana e Mês estejam vindos ambos como nullo, ou ambos como não nulo</exception>
        public void PostObjetivo(List<FatObjetivoGasBase> listaDadosOrigem)
        {
            // Each goal in the list is validated, deleted and inserted on its own, in list order.
            // An empty list does nothing.
            foreach (FatObjetivoGasBase dadosOrigem in listaDadosOrigem)
            {
                string cText = $@"delete from FAT_OBJETIVO_GAS 
                              where EMPRESA =  :Empresa
                              and REVENDA =  :Revenda
                              and VENDEDOR = :Vendedor
                              and ANO = :Ano";

                // Exactly one of Semana or Mes must be set. An exception here stops the loop, but
                // items earlier in the list have already been written.
                if (dadosOrigem.Semana != null && dadosOrigem.Mes != null)
                {
                    throw new BeltaroException("Erro no input Semana e Mês, ambos possuem informações");
                }
                else if (dadosOrigem.Semana != null) { cText += $" and SEMANA = :Semana"; }
                else if (dadosOrigem.Mes != null) { cText += $" and MES = :Mes"; }
                else { throw new BeltaroException("Erro no input Semana e Mês, um deles precisa ser preenchido"); }

                // The old row is removed before the insert, so posting the same seller and period
                // twice leaves one row.
                DbContext.Execute(cText, dadosOrigem);

                // The ID is max(ID)+1 over FAT_OBJETIVO_GAS, or 1 on an empty table. Only the
                // period that was given is stored; the other column is written as null.
                cText = $@"insert into FAT_OBJETIVO_GAS 
                                      (ID, 
                                      EMPRESA, 
                                      REVENDA, 
                                      VENDEDOR, 
                                      ANO, 
                                      SEMANA, 
                                      MES, 
                                      PROSPECCAO, 
                                      COMPARECIDOS, 
                                      ESPONTANEOS, 
                                      RETORNO, 
                                      TEST_DRIVE, 
                                      NEGOCIACAO, 
                                      VENDAS_QTD)
                                      values(
                                      (select coalesce(max(ID),0) + 1 from FAT_OBJETIVO_GAS), 
                                      :Empresa,
                                      :Revenda, 
                                      :Vendedor, 
                                      :Ano," + (dadosOrigem.Semana != null ? ":Semana,null," : "null,:Mes,") + @"
                    
                    :Prospeccao,
                    :Comparecidos,
                    :Espontaneos,
                    :Retorno,
                    :TestDrive,
                    :Negociacao,
                    :VendasQtd)
                    

                ";


                DbContext.Execute(cText, dadosOrigem);

            }
        }

        /// <summary>
        /// <para> Pesquisa Vendedor </para>
        /// </summary>
        /// <param name="dadosOrigem">Dados a serem pesquisados</param>
        /// <exception cref="MelveLin.ExceptionManager.BeltaroException">É estorcada quando mês e semana são enviados como nullo, ou ambos como informados</exception>
        /// <returns>List de VwbObjetivoRse com os dados da consulta</returns>
        /// <remarks><para> A pesquisa é realizada a baseado na empresa, revenda e ano, caso a selecao de registro de vendedores seja informada será adicionado no WHERE</para></remarks>
        public List<VwbObjetivoRse> PesquisaVendedorVw(PesquisaVw dadosOrigem)
        {
            string cText = $@"select 
                      ID Id, 
                      EMPRESA Empresa, 
                      REVENDA Revenda, 
                      VENDEDOR Vendedor,
                      ANO Ano, 
                      SEMANA Semana, 
                      MES Mes, 
                      TELCNP Telcnp, 
                      TELACP Telacp, 
                      CLIENTE_OFICINA ClienteOficina, 
                      ESPONTANEOS Espontaneos, 
                      RETORNO Retorno, 
                      NECESSIDADES Necessidades, 
                      TEST_DRIVE TestDrive,
					  NEGOCIACAO Negociacao,
					  VENDAS_SHOWROOM VendasShowroom,
					  VENDAS_TOTAIS VendasTotais,
					  VENDAS_FINANCIAMENTO VendasFinanciamento
                      from VWB_OBJETIVO_RSE  
                      where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and ANO = :Ano ";

            // The seller filter is applied only when a selection string is given; otherwise all
            // sellers of the company, dealership and year are returned.
            if (!string.IsNullOrEmpty(dadosOrigem.SelRegistroVendedor))
            {
                var vendedores = string.Empty;
                // Only entries that parse as int are kept, each followed by a comma. For example,
                // "10,ab,25" builds "10,25," and the trailing comma is trimmed below.
                foreach (var vendedor in dadosOrigem.SelRegistroVendedor.Split(","))
                {
                    if (int.TryParse(vendedor, out int codigoVendedor))
                    {
                        vendedores += codigoVendedor + ",";
                    }
                }
                vendedores = vendedores.TrimEnd(',');
                // The base query ends in "ANO = :Ano " with a trailing space, so this "and" needs
                // no leading space. Keep that space if the base text changes.
                cText += "and VENDEDOR in (" + vendedores + ")";
            }

            // The period check runs after the seller filter is built, but always before the query,
            // so invalid input never reaches the database.
            if (dadosOrigem.Semana != null && dadosOrigem.Mes != null)
            {
                throw new BeltaroException("Erro no input Semana e Mês, ambos possuem informações");
            }
            else if (dadosOrigem.Semana != null) { cText += $" and SEMANA = :Semana"; }
            else if (dadosOrigem.Mes != null) { cText += $" and MES = :Mes"; }
            else { throw new BeltaroException("Erro no input Semana e Mês, um deles precisa ser preenchido"); }

            return DbContext.ObterLista<VwbObjetivoRse>(cText, dadosOrigem);
        }

        /// <summary>
        /// <para> Pesquisa Vendedor </para>
        /// </summary>
        /// <param name="dadosOrigem">Dados a serem pesquisados</param>
        /// <exception cref="MelveLin.ExceptionManager.BeltaroException">É estorcada quando mês e semana são enviados como nullo, ou ambos como informados</exception>
        /// <returns>List de FatObjetivoGasNomeVendedor com os dados da consulta</returns>
        /// <remarks><para> A pesquisa é realizada a baseado na empresa, revenda e ano, caso a selecao de registro de vendedores seja informada será adicionado no WHERE</para></remarks>
        public List<FatObjetivoGasNomeVendedor> PesquisaVendedor(Pesquisa dadosOrigem)
        {
            string cText = $@"select 
                      ID Id, 
                      FOG.EMPRESA Empresa, 
                      FOG.REVENDA Revenda, 
                      FOG.VENDEDOR Vendedor,
                      (SELECT NOME FROM FAT_VENDEDOR FV WHERE FV.VENDEDOR = FOG.VENDEDOR AND FV.EMPRESA = FOG.EMPRESA AND FV.REVENDA = FOG.REVENDA) NomeVendedor,
                      FOG.ANO Ano, 
                      FOG.SEMANA Semana, 
                      FOG.MES Mes, 
                      FOG.PROSPECCAO Prospeccao, 
                      FOG.COMPARECIDOS Comparecidos, 
                      FOG.ESPONTANEOS Espontaneos, 
                      FOG.RETORNO Retorno, 
                      FOG.TEST_DRIVE TestDrive, 
                      FOG.NEGOCIACAO Negociacao, 
                      FOG.VENDAS_QTD VendasQtd
                      from FAT_OBJETIVO_GAS FOG
                      where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and ANO = :Ano ";

            if (!string.IsNullOrEmpty(dadosOrigem.SelRegistroVendedor))
            {
                var vendedores = string.Empty;
                // Non-numeric seller codes are skipped. For example, "5,,9" yields "5,9".
                foreach (var vendedor in dadosOrigem.SelRegistroVendedor.Split(","))
                {
                    if (int.TryParse(vendedor, out int codigoVendedor))
                    {
                        vendedores += codigoVendedor + ",";
                    }
                }
                vendedores = vendedores.TrimEnd(',');
                // This relies on the trailing space after ":Ano " in the base query to separate
                // the clauses.
                cText += "and VENDEDOR in (" + vendedores + ")";
            }

            if (dadosOrigem.Semana != null && dadosOrigem.Mes != null)
            {
                throw new BeltaroException("Erro no input Semana e Mês, ambos possuem informações");
            }
            else if (dadosOrigem.Semana != null) { cText += $" and SEMANA = :Semana"; }
            else if (dadosOrigem.Mes != null) { cText += $" and MES = :Mes"; }
            else { throw new BeltaroException("Erro no input Semana e Mês, um deles precisa ser preenchido"); }

            return DbContext.ObterLista<FatObjetivoGasNomeVendedor>(cText, dadosOrigem);
        }

        /// <summary>
        /// <para> Delete Objetivo Vw </para>
        /// </summary>
        /// <param name="dadosOrigem">Dados a serem excluídos</param>
        /// <exception cref="MelveLin.ExceptionManager.BeltaroException">É estourada caso a Semana e Mês estejam vindos ambos como nullo, ou ambos como não nulo</exception>
        public void DeleteObjetivoVw(VwbObjetivoRse dadosOrigem)
        {
            // The delete matches the ID together with company, dealership, seller and year, so an
            // ID belonging to another seller or period removes nothing.
            string cText = @"delete from VWB_OBJETIVO_RSE 
                        where
                         ID = :Id and
                         EMPRESA = :Empresa and
                         REVENDA = :Revenda and
                         VENDEDOR = :Vendedor and
                         ANO = :Ano ";

            // A row is stored with only one period set, so sending both could never match.
            // Rejecting it here keeps the rule the same as on insert.
            if (dadosOrigem.Semana != null && dadosOrigem.Mes != null)
            {
                throw new BeltaroException("Erro no input Semana e Mês, ambos possuem informações");
            }

            if (dadosOrigem.Semana != null)
            {
                cText += " and SEMANA = :Semana";
            }
            else if (dadosOrigem.Mes != null)
            {
                cText += " and MES = :Mes";
            }
            else
            {
                throw new BeltaroException("Erro no input Semana e Mês, um deles precisa ser preenchido");
            }

            DbContext.Execute(cText, dadosOrigem);
        }


        /// <summary>
        /// <para> Delete Objetivo </para>
        /// </summary>
        /// <param name="dadosOrigem">Dados a serem excluídos</param>
        /// <exception cref="MelveLin.ExceptionManager.BeltaroException">É estourada caso a Semana e Mês estejam vindos ambos como nullo, ou ambos como não nulo</exception>
        public void DeleteObjetivo(FatObjetivoGas dadosOrigem)
        {
            // All key columns must match along with the ID. A mismatch deletes nothing and raises
            // no error.
            string cText = @"delete from FAT_OBJETIVO_GAS 
                        where
                         ID = :Id and
                         EMPRESA = :Empresa and
                         REVENDA = :Revenda and
                         VENDEDOR = :Vendedor and
                         ANO = :Ano ";
            // Rejects input that sets both week and month before any SQL runs.
            if (dadosOrigem.Semana != null && dadosOrigem.Mes != null)
            {
                throw new BeltaroException("Erro no input Semana e Mês, ambos possuem informações");
            }

            if (dadosOrigem.Semana != null)
            {
                cText += " and SEMANA = :Semana";
            }
            else if (dadosOrigem.Mes != null)
            {
                cText += " and MES = :Mes";
            }
            else
            {
                throw new BeltaroException("Erro no input Semana e Mês, um deles precisa ser preenchido");
            }

            DbContext.Execute(cText, dadosOrigem);
        }

        /// <summary>
        /// <para> Put Objetivo Vw </para>
        /// </summary>
        /// <param name="dadosOrigem">Dados a serem alterados</param>
        /// <exception cref="MelveLin.ExceptionManager.BeltaroException">É estorçada caso a Semana e Mês estejam vindos ambos como nullo, ou ambos como não nulo</exception>
        public void PutObjetivoVw(VwbObjetivoRse dadosOrigem)
        {
            // Only the goal figures are updated; the ID, seller, year and period are match
            // conditions and never change here.
            string cText = @"update VWB_OBJETIVO_RSE set
                         TELCNP = :Telcnp,
                         TELACP = :Telacp,
                         CLIENTE_OFICINA = :ClienteOficina,
                         ESPONTANEOS = :Espontaneos,
                         RETORNO = :Retorno,
                         NECESSIDADES = :Necessidades,
                         TEST_DRIVE = :TestDrive,
                         NEGOCIACAO = :Negociacao,
                         VENDAS_SHOWROOM = :VendasShowroom,
                         VENDAS_TOTAIS = :VendasTotais,
                         VENDAS_FINANCIAMENTO = :VendasFinanciamento
                        where
                         ID = :Id and
                         EMPRESA = :Empresa and
                         REVENDA = :Revenda and
                         VENDEDOR = :Vendedor and
                         ANO = :Ano 
                        ";

            // The week or month is used only to find the row, and exactly one of them is required,
            // the same as on insert.
            if (dadosOrigem.Semana != null && dadosOrigem.Mes != null)
            {
                throw new BeltaroException("Erro no input Semana e Mês, ambos possuem informações");
            }

            if (dadosOrigem.Semana != null)
            {
                cText += " and SEMANA = :Semana";
            }
            else if (dadosOrigem.Mes != null)
            {
                cText += " and MES = :Mes";
            }
            else
            {
                throw new BeltaroException("Erro no input Semana e Mês, um deles precisa ser preenchido");
            }

            DbContext.Execute(cText, dadosOrigem);
        }

        /// <summary>
        /// <para> Put Objetivo </para>
        /// </summary>
        /// <param name="dadosOrigem">Dados a serem alterados</param>
        /// <exception cref="MelveLin.ExceptionManager.BeltaroException">É estorçada caso a Semana e Mês estejam vindos ambos como nullo, ou ambos como não nulo</exception>
        public void PutObjetivo(FatObjetivoGas dadosOrigem)
        {
            // Only the goal counts change. Key columns and the period stay as they were inserted.
            string cText = @"update FAT_OBJETIVO_GAS set
                         PROSPECCAO = :Prospeccao,
                         COMPARECIDOS = :Comparecidos,
                         ESPONTANEOS = :Espontaneos,
                         RETORNO = :Retorno,
                         TEST_DRIVE = :TestDrive,
                         NEGOCIACAO = :Negociacao,
                         VENDAS_QTD = :VendasQtd
                        where
                        ID = :Id and
                        EMPRESA = :Empresa and
                        REVENDA = :Revenda and
                        VENDEDOR = :Vendedor and
                         ANO = :Ano 
                        ";

            // Both week and month set is rejected, and neither set is rejected below, so the WHERE
            // always carries exactly one period.
            if (dadosOrigem.Semana != null && dadosOrigem.Mes != null)
            {
                throw new BeltaroException("Erro no input Semana e Mês, ambos possuem informações");
            }

            if (dadosOrigem.Semana != null)
            {
                cText += " and SEMANA = :Semana";
            }
            else if (dadosOrigem.Mes != null)
            {
                cText += " and MES = :Mes";
            }
            else
            {
                throw new BeltaroException("Erro no input Semana e Mês, um deles precisa ser preenchido");
            }

            DbContext.Execute(cText, dadosOrigem);
        }
    }
}
