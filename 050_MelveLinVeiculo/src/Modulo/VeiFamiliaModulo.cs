using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils.Geral;
using Newtonsoft.Json;
using Dapper;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data access for the VEI_FAMILIA table, always scoped by company (EMPRESA). Some methods read
    /// through Conexao.GetInstance() and others through the injected DbContext, so both must be
    /// reachable for the class to work fully.
    /// </summary>
    public class VeiFamiliaModulo : BuscaSelRegistro
    {
        public VeiFamiliaModulo() : this(null)
        {
        }

        public VeiFamiliaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Company used by the static SelRegistroFamilia(VeiFamiliaModulo, bool) overload to filter
        /// families.
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Método responsável por selecionar os campos da tabela 'vei_familia'.
        /// </summary>
        /// <param name="Empresa">
        /// Campo 'Empresa' da tabela 'vei_familia'.
        /// </param>
        /// <param name="Familia">
        /// Campo 'Familia' da tabela 'vei_familia'.
        /// </param>
        /// <param name="IncluiSelecione">
        /// Parametro responsável por incluir a opção 'Selecione' no retorno desse método.
        /// </param>
        /// <param name="Selrozo">
        /// Parametro responsável retornar somente as familias da Selrozo, se o parametro for falso ele retorna todas as familias.
        /// </param>
        /// <param name="SelecioneDescricao">
        /// Parametro responsável retornar a descrição para o campo 'Selecione'.
        /// </param>
        /// <returns>
        /// Retorna uma lista de 'VeiFamiliaModel'.
        /// </returns>
        public List<VeiFamiliaModel> SelecionarFamilia(int empresa, int familia = -1, bool IncluiSelecione = true, bool Selrozo = true, string SelecioneDescricao = "SELECIONE")
        {
            string commandText =
                        @"   select EMPRESA empresa,          FAMILIA familia,          DES_FAMILIA desFamilia,           NOVO_USADO novoUsado,           MARCA marca,           TIPO_FAMILIA tipoFamilia,           FAMILIA_GRUPO familiaGrupo      from VEI_FAMILIA       where EMPRESA = " + empresa.ToString();
            // -1 means all families of the company. Any other value narrows the result to that one
            // family.
            if (familia != -1) { commandText += " and FAMILIA = " + familia.ToString(); }
            if (Selrozo)
            {
                // The Selrozo flag keeps only families that have a Selrozo series code.
                commandText += " and SERIE_CODE_SELROZO is not null ";
            }
            commandText += " order by FAMILIA ";
            List<VeiFamiliaModel> vei_Familha = new List<VeiFamiliaModel>();

            // The placeholder row is added before the database rows, so it is always first. Its
            // familia is -1, which matches the "no filter" value of the familia parameter.
            if (IncluiSelecione == true)
            {
                vei_Familha.Add(
                new VeiFamiliaModel
                {
                    empresa = empresa,
                    familia = -1,
                    desFamilia = SelecioneDescricao,
                    novoUsado = "N"
                });
            }

            vei_Familha.AddRange(Conexao.GetInstance().ObterLista<VeiFamiliaModel>(commandText));

            return vei_Familha;
        }

        /// <summary>
        /// Método responsável por selecionar os campos da tabela 'VeiFamiliaModel'
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Ficha"></param>
        /// <returns>
        /// Retorna uma lista de 'VeiFamiliaModel'.
        /// </returns>
        public List<VeiFamiliaModel> ObterFamiliaFicha(int Empresa, int Revenda, long Ficha)
        {
            // The model is taken from the proposal's vehicle first, then the order, then the
            // customer interest. The family is taken from that model, otherwise from the interest.
            // The inner join on VEI_FAMILIA keeps only records that resolve to a family. It also
            // compares against VM.EMPRESA, so a matching VEI_MODELO row is needed for a record to
            // appear.
            string commandText = $@"select VF.EMPRESA empresa,
                                   VF.FAMILIA familia,
                                   VF.DES_FAMILIA desFamilia,
                                   VF.NOVO_USADO novoUsado,
                                   VF.MARCA marca,
                                   VF.TIPO_FAMILIA tipoFamilia,
                                   VF.FAMILIA_GRUPO familiaGrupo 
                              from CAC_FICHA CF
                              left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
                              left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                              left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left join CAC_INTERESSE CI on (CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
                              left join VEI_MODELO VM on (VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                             inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = coalesce(VM.FAMILIA,CI.FAMILIA))
                             where CF.EMPRESA = {Empresa}
                               and CF.REVENDA = {Revenda}
                               and CF.FICHA = {Ficha}";
            // More than one row can come back when several proposals or interests exist for the
            // same main contact.
            var result = Conexao.GetInstance().ObterLista<VeiFamiliaModel>(commandText);
            return result;
        }


        /// <summary>
        /// Método responsável por selecionar o campo 'Desccrição da Familia'.
        /// </summary>
        /// <param name="Marca"></param>
        /// <returns>
        /// Retorna uma lista de 'string'.
        /// </returns>
        public List<string> ObterFamilia(string marca)
        {
            // Single quotes are doubled so the brand fits inside the SQL literal. A null brand
            // becomes an empty literal.
            string commandText = "select distinct DES_FAMILIA from VEI_FAMILIA where MARCA = '" + marca?.Replace("'", "''") + "'";

            DataSet ds = Conexao.GetInstance().GetData(commandText);

            List<string> retorno = new List<string>();

            // No data set or no table gives an empty list, not null.
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    string familia = dr["DES_FAMILIA"].ToString();
                    retorno.Add(familia);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Método responsável por verificar se a 'serie_code_selrozo' é igual a 'CB'.
        /// </summary>
        /// <param name="Empresa">
        /// Campo 'Empresa' da tabela 'vei_familia'.
        /// </param>
        /// <param name="familia">
        /// Campo 'Familia' da tabela 'vei_familia'.
        /// </param>
        /// <returns>
        /// Retorna um bool para verificado ou não.
        /// </returns>
        public bool VerificaFamiliaCBU(int empresa, int familia)
        {
            // Only the pair (-1, -1) short-circuits. A single -1 still runs the query.
            if (empresa == -1 && familia == -1)
            {
                return false;
            }

            // COALESCE turns a missing series code into an empty string, so the comparison below
            // gives false instead of working on a null result.
            string commandText = $@"select COALESCE(SERIE_CODE_SELROZO,'') from VEI_FAMILIA where EMPRESA = {empresa} and FAMILIA = {familia}";
            // Only the exact code "CB" counts. No trimming or case folding is applied.
            return Conexao.GetInstance().GetScalar<string>(commandText) == "CB";
        }

        /// <summary>
        /// Método responsável por obter a descrição da familia através da empresa e o codigo da familia.
        /// </summary>
        /// <param name="Empresa">
        /// Campo 'Empresa' da tabela 'vei_familia'.
        /// </param>
        /// <param name="Familia">
        /// Campo 'Familia' da tabela 'vei_familia'.
        /// </param>
        /// <returns>
        /// Retorna a descrição da Familia.
        /// </returns>
        public string ObterDescricao(int Empresa, int Familia)
        {
            string commandText = $@"select DES_FAMILIA from VEI_FAMILIA where EMPRESA = {Empresa} and FAMILIA = {Familia}";
            return Conexao.GetInstance().GetScalar<string>(commandText);
        }

        /// <summary>
        /// Lists the families linked to an accessory in VEI_ACESSORIO_FAMILIA for one company,
        /// ordered by description.
        /// </summary>
        public List<VeiAcessorioFamiliaRequest> ObterAcessoriosFamilias(int Empresa, string Acessorio)
        {
            // Doubling single quotes keeps the accessory code inside its SQL literal.
            string acessorio = Acessorio?.Replace("'", "''");
            string commandText = 
                $@"select 
                                VAF.FAMILIA as Familia, 
                                VFA.DES_FAMILIA as DesFamilia
                             from VEI_ACESSORIO_FAMILIA VAF, VEI_FAMILIA VFA
                             where VAF.EMPRESA   = {Empresa}
                                  and VAF.ACESSORIO = '{acessorio}'
                                  and VFA.EMPRESA   = VAF.EMPRESA
                                  and VFA.FAMILIA   = VAF.FAMILIA
                                order by VFA.DES_FAMILIA";
            return Conexao.GetInstance().ObterLista<VeiAcessorioFamiliaRequest>(commandText);
        }

        /// <summary>
        /// Family selection dialog for the company set in pFiltro.Empresa, with a numeric key and a
        /// "Família" / "Descrição" layout.
        /// </summary>
        public static SelRegistro SelRegistroFamilia(VeiFamiliaModulo pFiltro, bool fMultiplaEscolha = false)
        {
            string comandText =
                    $@"select FAMILIA, DES_FAMILIA
                                         from VEI_FAMILIA
                                        where EMPRESA = {pFiltro.Empresa}
                                      order by FAMILIA";

            SelRegistro selRegistroFamilia = new SelRegistro();
            selRegistroFamilia.fChaveTipoString = false;
            selRegistroFamilia.fCampoChave = "Família";
            selRegistroFamilia.fCampoDescricao = "Descrição";
            selRegistroFamilia.fSeparadorCampo = ".";
            selRegistroFamilia.fSeparadorRegistro = ",";
            selRegistroFamilia.fCommandText = comandText;
            selRegistroFamilia.Colunas = new string[2] { "Família", "Descrição" };
            selRegistroFamilia.fIndice = 0;
            selRegistroFamilia.fMultiplaEscolha = fMultiplaEscolha;
            selRegistroFamilia.fSelecionados = pFiltro.Selecionados;
            selRegistroFamilia.execute();

            return selRegistroFamilia;
        }

        public static SelRegistro SelRegistroFamilia(FiltroSelRegVeiFamilia pFiltro)
        {
            string WhereNomeMarca = "";
            string Virgula = "";
            string whereNovoUsado = "";

            if (!string.IsNullOrEmpty(pFiltro.NomeMarca))
            {
                // A comma-separated brand list becomes a quoted SQL list. For example, A,B gives
                // 'A', 'B'. Each quote inside a name is doubled.
                if (pFiltro.NomeMarca.Contains(","))
                {
                    foreach (var item in pFiltro.NomeMarca.Split(','))
                    {
                        WhereNomeMarca += Virgula + "'" + item.Replace("'", "''") + "'";
                        Virgula = ", ";
                    }
                }
                else
                {
                    WhereNomeMarca = "'" + pFiltro.NomeMarca.Replace("'", "''") + "'";
                }

                // The brand filter is an inner join, so families whose brand is not in GER_MARCA
                // under one of the given names are dropped.
                WhereNomeMarca = " inner join GER_MARCA GEM on (GEM.MARCA = VEF.MARCA and GEM.NOME_MARCA in (" + WhereNomeMarca + ")) ";
            }

            // Only 0, 1 and 2 add a new/used filter. Any other value lists families of every
            // status.
            switch (pFiltro.NovoUsado)
            {
                case 0: // Novos
                    whereNovoUsado = " and VEF.NOVO_USADO in ('N') ";
                    break;
                case 1: // Usados
                    whereNovoUsado = " and VEF.NOVO_USADO in ('U')  ";
                    break;
                case 2: // Novos, Usados e Atendimentos
                    whereNovoUsado = " and VEF.NOVO_USADO in ('U', 'N', 'T') ";
                    break;
            }

            string comandText =
                $@"SELECT VEF.EMPRESA,
                                   VEF.FAMILIA,
                                   VEF.DES_FAMILIA,
                                   VEF.MARCA
                              FROM VEI_FAMILIA VEF
                              {WhereNomeMarca}
                             WHERE VEF.FAMILIA > 0
                               AND VEF.EMPRESA IN :empresas
                               {whereNovoUsado}";

            SelRegistro selRegistroFamilia = new SelRegistro();
            selRegistroFamilia.fChaveTipoString = false;
            selRegistroFamilia.fCaption = "Seleção de Família";
            // The composite key is company plus family, so the same family code in two companies
            // stays distinct.
            selRegistroFamilia.fCampoChave = "Emp.;Família";
            selRegistroFamilia.fSeparadorCampo = ".";
            selRegistroFamilia.fSeparadorRegistro = ",";
            selRegistroFamilia.fChaveTipoString = false;
            selRegistroFamilia.fCommandText = comandText;
            selRegistroFamilia.Colunas = new string[4] { "Emp.", "Família", "Descrição", "Marca" };
            // Empresa may be a comma-separated list, for example "1, 3", which becomes ["1", "3"]
            // for the IN parameter.
            selRegistroFamilia.Parameters = new { empresas = ListaEmpresas(pFiltro.Empresa) };
            selRegistroFamilia.fIndice = 0;
            selRegistroFamilia.fMultiplaEscolha = true;
            selRegistroFamilia.fSelecionados = pFiltro.Selecionados;
            selRegistroFamilia.execute();

            return selRegistroFamilia;
        }

        /// <summary>
        /// Método responsável por retornar Código e Descrição da família.
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        public SelRegistro SelRegistroFamiliaSelrozo(SelRegistroFamiliaVeiculoRequest pFiltro)
        {
            string commandText = $@" select 
                                SERIE_CODE_SELROZO,
                                DES_FAMILIA 
                            from 
                                VEI_FAMILIA
                            where 
                                EMPRESA = {pFiltro.Empresa}
                            AND 
                                SERIE_CODE_SELROZO IS NOT NULL 
                            ORDER BY 
                                SERIE_CODE_SELROZO";

            SelRegistro selRegistroFamiliaSelrozo = new SelRegistro();
            selRegistroFamiliaSelrozo.fChaveTipoString = false;
            selRegistroFamiliaSelrozo.fCampoChave = "Cód.";
            selRegistroFamiliaSelrozo.fSeparadorCampo = ".";
            selRegistroFamiliaSelrozo.fSeparadorRegistro = ",";
            selRegistroFamiliaSelrozo.fCampoDescricao = "Descrição";
            selRegistroFamiliaSelrozo.fCommandText = commandText;
            selRegistroFamiliaSelrozo.Colunas = new string[2] { "Cód.", "Descrição" };
            selRegistroFamiliaSelrozo.fIndice = 0;
            selRegistroFamiliaSelrozo.fMultiplaEscolha = pFiltro.MultiplaEscolha;
            selRegistroFamiliaSelrozo.fSelecionados = pFiltro.Selecionados;
            selRegistroFamiliaSelrozo.execute();

            return selRegistroFamiliaSelrozo;
        }

        /// <summary>
        /// Método responsável por obter as familias de veiculo.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <returns>
        /// Retorna uma lista de 'VeiFamiliaComboModel'.
        /// </returns>
        public List<VeiFamiliaComboModel> ObterFamiliaCombo(int Empresa)
        {
            string commandText =
                $@"select FAMILIA as FAMILIA, 
                                DES_FAMILIA as DescricaoFamilia 
                                     from VEI_FAMILIA 
                                where EMPRESA = :Empresa 
                            order by FAMILIA";

            var result = DbContext.ObterLista<VeiFamiliaComboModel>(commandText,
                new { Empresa });

            return result;
        }

        /// <summary>
        /// Método responsável por obter todas as famílias de veículos. 
        /// </summary>
        /// <param name="Empresa">
        /// Campo 'Empresa' da tabela 'vei_familia'.
        /// </param>
        /// <returns>
        /// Retorna uma lista de 'VeiFamiliaModel'.
        /// </returns>
        public List<VeiFamiliaModel> ObterListaVeiFamilia(int Empresa)
        {
            string commandText =
                $@"select FAMILIA Familia, 
                               MARCA Marca,
                               DES_FAMILIA DesFamilia,
                               NOVO_USADO NovoUsado,
                               TIPO_FAMILIA TipoFamilia,
                               FAMILIA_GRUPO FamiliaGrupo
                          from VEI_FAMILIA 
                         where EMPRESA = :Empresa 
                         order by FAMILIA";

            var result = DbContext.ObterLista<VeiFamiliaModel>(commandText,
                new { Empresa });


            return result;
        }

        /// <summary>
        /// Método responsável por trazer as informações de acordo com o "filtro" informado.
        /// </summary>
        /// <param name="veiFamiliaModel">
        /// Filtra por todas as informações do 'VeiFamiliaModel'.
        /// </param>
        /// <returns>
        /// Retorna uma lista de 'VeiFamiliaModel'.
        /// </returns>
        public List<VeiFamiliaModel> ObterListaVeiFamilia(VeiFamiliaModel veiFamiliaModel, IDbTransaction transaction = null)
        {
            string commandText =
                @"SELECT 
						EMPRESA Empresa,
						FAMILIA Familia,
						MARCA Marca,
						DES_FAMILIA DesFamilia,
						NOVO_USADO NovoUsado,
						TIPO_FAMILIA TipoFamilia,
						FAMILIA_GRUPO FamiliaGrupo,
						TEMPO_ESTOQUE_DIF TempoEstoqueDif,
						QTD_DIAS_INI_PRETO QtdDiasIniPreto,
						QTD_DIAS_FIM_PRETO QtdDiasFimPreto,
						QTD_DIAS_INI_CINZA QtdDiasIniCinza,
						QTD_DIAS_FIM_CINZA QtdDiasFimCinza,
						QTD_DIAS_INI_VERDE QtdDiasIniVerde,
						QTD_DIAS_FIM_VERDE QtdDiasFimVerde,
						QTD_DIAS_INI_AZUL QtdDiasIniAzul,
						QTD_DIAS_FIM_AZUL QtdDiasFimAzul,
						QTD_DIAS_INI_VERMELHO QtdDiasIniVermelho,
						QTD_DIAS_FIM_VERMELHO QtdDiasFimVermelho,
						CLASSE_RENNOTIA ClasseRennotia,
						ID_ICARROS IdIcarros,
						VAL_LUCRO ValLucro,
						PERC_LUCRO PercLucro,
						COD_FAMILIA_DRABETIX CodFamiliaDrabetix,
						SERIE_CODE_SELROZO SerieCodeSelrozo,
						LINE_CODE_SELROZO LineCodeSelrozo,
						CHECKLISTID Checklistid
					FROM VEI_FAMILIA
						 WHERE EMPRESA = :empresa ";

            // Each filter is added only when its field is set. Family must be above zero, and text
            // fields must be non-empty. The same model object provides all the bind values.
            if (veiFamiliaModel.familia > 0)
            {
                commandText += $" AND FAMILIA = :familia";
            }

            if (!string.IsNullOrEmpty(veiFamiliaModel.marca))
            {
                commandText += $" AND MARCA = :marca";
            }
            if (!string.IsNullOrEmpty(veiFamiliaModel.tipoFamilia))
            {
                commandText += $" AND TIPO_FAMILIA = :tipoFamilia";
            }
            if (!string.IsNullOrEmpty(veiFamiliaModel.familiaGrupo))
            {
                commandText += $" AND FAMILIA_GRUPO = :familiaGrupo";
            }
            if (!string.IsNullOrEmpty(veiFamiliaModel.novoUsado))
            {
                commandText += $" AND NOVO_USADO = :novoUsado";
            }
            if (!string.IsNullOrEmpty(veiFamiliaModel.desFamilia))
            {
                commandText += $" AND DES_FAMILIA = :desFamilia";
            }

            // The model's property names must match the :empresa, :familia and similar
            // placeholders.
            return DbContext.ObterLista<VeiFamiliaModel>(commandText, veiFamiliaModel, transaction);
        }

        /// <summary>
        /// Método responsável por fazer a inserção das informações na tabela 'VEI_FAMILIA'.
        /// </summary>
        /// <param name="registro">
        /// Informações da tabela 'VeiFamiliaModel'.
        /// </param>
        public string InsereNovaFamiliaBase(VeiFamiliaModel registro, IDbTransaction transaction = null)
        {
            try
            {
                string commandText = @"INSERT INTO VEI_FAMILIA (
                                EMPRESA,
                                FAMILIA,
                                MARCA,
                                DES_FAMILIA,
                                TIPO_FAMILIA,
                                NOVO_USADO)
					    VALUES (
                                :empresa,
                                :familia,
                                :marca,
                                :desFamilia,
                                :tipoFamilia,
                                :novoUsado)";

                var result = DbContext.Execute(commandText, registro, transaction);

                // Execute returns the affected row count. Zero rows gives the "nothing saved"
                // message instead of an exception.
                return result > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
            }
            catch (Exception ex)
            {
                // Any database error is rethrown as BeltaroException, with the full original
                // exception text added to the message.
                throw new BeltaroException("Erro ao inserir novo registro na tabela 'vei_familia'." + ex.ToString());
            }
        }

        /// <summary>
        /// Método responsável por retornar o Sel Registro do 'VeiFamiliaModel'.
        /// </summary>
        /// <param name="pFiltro">
        /// Campo 'FiltroSelRegVeiFamilia'.
        /// </param>
        /// <param name="CodEmpresa">
        /// Campo 'Empresa' da tabela 'vei_familia'.
        /// </param>
        /// <returns>
        /// Retorna o filtro de acordo com a empresa e a familia.
        /// </returns>
        public SelRegistro SelRegistroFamiliaPorEmpresa(FiltroSelRegVeiFamilia pFiltro, int CodEmpresa)
        {
            string commandText = $@" SELECT DES_FAMILIA, 
                                    FAMILIA, 
                                    EMPRESA FROM VEI_FAMILIA
                             WHERE FAMILIA > 0";
            string[] empresas = null;
            // When the filter has no company list, only the single company in CodEmpresa is
            // searched, and it is written directly into the SQL.
            if (pFiltro.Empresa != null)
            {
                commandText += " and EMPRESA IN :empresas";
                empresas = ListaEmpresas(pFiltro.Empresa);
            }
            else
            {
                commandText += $" AND EMPRESA = {CodEmpresa}";
            }

            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Código";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = commandText;
            selRegistro.Colunas = new string[] { "Descrição", "Código", "Empresa" };
            selRegistro.Parameters = new { empresas };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = true;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Método responsável por retornar o Sel Registro do 'VeiFamiliaModel' referente a empresa e revenda.
        /// </summary>
        /// <param name="pFiltro">
        /// Campo 'FiltroSelRegVeiFamilia'.
        /// </param>
        /// <param name="EmpresaRevendas">
        /// Empresas e revendas das quais são usadas as empresas.
        /// </param>
        /// <returns>
        /// Retorna o nome, codigo e familia da empresa.
        /// </returns>
        public SelRegistro SelRegistroFamiliaPorEmpresaRevenda(FiltroSelRegVeiFamilia pFiltro, string EmpresaRevendas)
        {
            string commandText = $@" SELECT DES_FAMILIA, 
                                    FAMILIA, 
                                    EMPRESA FROM VEI_FAMILIA
                             WHERE FAMILIA > 0";

            string[] empresas;
            if (EmpresaRevendas != null)
            {
                commandText += " and EMPRESA IN :empresas";
                // Only the company part of each company/revenda pair is kept before splitting it
                // into the IN list.
                empresas = ListaEmpresas(new FuncoesGeraisUtils().BuscaSomenteEmpresa(EmpresaRevendas));
            }
            else
            {
                // With no company/revenda pairs, the companies come from the filter instead. Both
                // branches always add the IN clause.
                commandText += " AND EMPRESA IN :empresas";
                empresas = ListaEmpresas(pFiltro.Empresa);
            }

            SelRegistro selRegistro = new SelRegistro();
            // The key is treated as text here, unlike the sibling dialogs that use numeric keys.
            selRegistro.fChaveTipoString = true;
            selRegistro.fCampoChave = "Empresa;Código";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = commandText;
            selRegistro.Colunas = new string[] { "Descrição", "Código", "Empresa" };
            selRegistro.Parameters = new { empresas };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = true;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Método responsável por retornar o Sel Registro do 'VeiFamiliaModel' referente a empresa, filtrando pela 'Familia'.
        /// </summary>
        /// <param name="pFiltro">
        /// Campo 'relacionado ao filtro' da tabela 'vei_familia'.
        /// </param>
        /// <returns>
        /// Retorna o nome, codigo e familia da empresa.
        /// </returns>
        public SelRegistro SelRegistroFamiliaEmpresa(SelRegistroFamiliaModel pFiltro)
        {
            string commandText = $@" SELECT FAMILIA, 
                                    DES_FAMILIA, 
                                    EMPRESA FROM VEI_FAMILIA
                             WHERE FAMILIA > 0";

            string[] empresas = null;
            // Without a company list, the query is not filtered by company and lists families of
            // every company.
            if (pFiltro.Empresa284 != null)
            {
                commandText += " and EMPRESA IN :empresas";
                empresas = ListaEmpresas(pFiltro.Empresa284);
            }

            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Empresa;Código";
            // This dialog separates fields with ":" rather than ".", so selected values are read
            // back in that format.
            selRegistro.fSeparadorCampo = ":";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = commandText;
            selRegistro.Colunas = new string[] { "Código", "Descrição", "Empresa" };
            selRegistro.Parameters = new { empresas };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = true;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Métodos responsável por obter um registro de acordo com a Empresa e Familia
        /// a devida pasagem dos parâmetros.
        /// </summary>
        /// <param name="empresa">
        /// Campo Empresa da tabela VEI_FAMILIA
        /// </param>
        /// <param name="familia">
        /// Campo Familia da tabela VEI_FAMILIA
        /// </param>
        /// <param name="transaction">
        /// Campo para realização de transação.
        /// </param>
        /// <returns>
        /// Retorna um veículo com base nos dados das tabelas VEI_FAMILIA
        /// </returns>
        public VeiFamiliaCompletaModel ObterRegistroVeiFamilia(int empresa, int familia, IDbTransaction transaction = null)
        {
            string commandText = @"SELECT 
						EMPRESA Empresa,
						FAMILIA Familia,
						MARCA Marca,
						DES_FAMILIA DesFamilia,
						NOVO_USADO NovoUsado,
						TIPO_FAMILIA TipoFamilia,
						FAMILIA_GRUPO FamiliaGrupo,
						TEMPO_ESTOQUE_DIF TempoEstoqueDif,
						QTD_DIAS_INI_PRETO QtdDiasIniPreto,
						QTD_DIAS_FIM_PRETO QtdDiasFimPreto,
						QTD_DIAS_INI_CINZA QtdDiasIniCinza,
						QTD_DIAS_FIM_CINZA QtdDiasFimCinza,
						QTD_DIAS_INI_VERDE QtdDiasIniVerde,
						QTD_DIAS_FIM_VERDE QtdDiasFimVerde,
						QTD_DIAS_INI_AZUL QtdDiasIniAzul,
						QTD_DIAS_FIM_AZUL QtdDiasFimAzul,
						QTD_DIAS_INI_VERMELHO QtdDiasIniVermelho,
						QTD_DIAS_FIM_VERMELHO QtdDiasFimVermelho,
						CLASSE_RENNOTIA ClasseRennotia,
						ID_ICARROS IdIcarros,
						VAL_LUCRO ValLucro,
						PERC_LUCRO PercLucro,
						COD_FAMILIA_DRABETIX CodFamiliaDrabetix,
						SERIE_CODE_SELROZO SerieCodeSelrozo,
						LINE_CODE_SELROZO LineCodeSelrozo,
						CHECKLISTID Checklistid
					FROM VEI_FAMILIA 
					WHERE 
						EMPRESA = :empresa
					AND FAMILIA = :familia";

            // Obter returns a single record for the company and family pair.
            var result = DbContext.Obter<VeiFamiliaCompletaModel>(commandText, new { empresa, familia }, transaction);

            return result;
        }

        /// <summary>
        /// Métodos responsável por obter o registro da marca de acordo com a Empresa e Modelo
        /// a devida pasagem dos parâmetros.
        /// </summary>
        /// <param name="empresa">
        /// Campo Empresa da tabela VEI_FAMILIA
        /// </param>
        /// <param name="modelo">
        /// Campo Modelo da tabela VEI_MODELO
        /// </param>
        /// <returns>
        /// Retorna a marca de um veículo com base nos dados das tabelas VEI_MODELO
        /// </returns>
        public string ObtemMarcaModelo(int empresa, string modelo)
        {
                string commandText = @"select VF.MARCA
                                                            from VEI_FAMILIA VF
                                                           inner join VEI_MODELO VM on (VM.EMPRESA = VF.EMPRESA and
                                                                                       VM.FAMILIA = VF.FAMILIA)
                                                           where VM.MODELO = :modelo 
                                                             and VM.EMPRESA = :empresa ";

                // If the model is not found, the result comes from ExecuteScalar with no row.
                var result = DbContext.ExecuteScalar<string>(commandText, new { empresa, modelo });

                return result;
        }

        /// <summary>
        /// Métodos responsável por obter o registro do tipo de família 
        /// de acordo com a Empresa e Chassi a devida pasagem dos parâmetros.
        /// </summary>
        /// <param name="chassi">
        /// Campo Chassi da tabela VEI_VEICULO
        /// </param>
        /// <param name="empresa">
        /// Campo Empresa da tabela VEI_FAMILIA
        /// </param>
        /// <returns>
        /// Retorna o tipo de família de acordo com o Empresa e Chassi
        /// </returns>
        public string ObterTipoFamilia(int empresa, string chassi)
        {
            // The chassis is matched through OFI_FICHA_SEGUIMENTO to its model, and then to the
            // family of that model in the given company.
            string commandText = @"Select VF.TIPO_FAMILIA
                          from VEI_MODELO VM, VEI_FAMILIA VF,OFI_FICHA_SEGUIMENTO FIC
                         where VM.EMPRESA = VF.EMPRESA
                           and VM.FAMILIA = VF.FAMILIA
                           and VM.EMPRESA = :empresa
                           and VM.MODELO  = FIC.MODELO
                           and FIC.CHASSI = :chassi";

            var result = DbContext.ObterScalar<string>(commandText, new { empresa, chassi });

            return result;
        }

        /// <summary>
        /// Métodos responsável por obter o registro da marca de acordo com a Empresa e Modelo
        /// a devida pasagem dos parâmetros.
        /// </summary>
        /// <param name="empresa">
        /// Campo Empresa da tabela VEI_FAMILIA
        /// </param>
        /// <param name="modelo">
        /// Campo Modelo da tabela VEI_MODELO
        /// </param>
        /// <returns>
        /// Retorna a marca de um veículo com base nos dados das tabelas VEI_MODELO
        /// </returns>
        public string ObtemMarcaVeiFamilia(int empresa, string modelo)
        {
            var result = DbContext.Obter<string>(@"SELECT VF.MARCA
                                                from VEI_FAMILIA VF
                                               inner join VEI_MODELO VM on (VM.EMPRESA = VF.EMPRESA and
                                                                            VM.FAMILIA = VF.FAMILIA)
                                               where VM.MODELO = :modelo
                                                 and VM.EMPRESA = :empresa", new { empresa, modelo });

            return result;
        }

        /// <summary>
        /// Métodos responsável por obter o registro de familia/marca 
        /// de acordo com a Empresa a devida pasagem dos parâmetros.
        /// </summary>
        /// <param name="pFiltro">
        /// Filtro com Empresa, Revenda e Familia
        /// </param>
        /// <param name="transaction">
        /// Campo para realizar uma transação.
        /// </param>
        /// <returns>
        /// Retorna as marcas com o código WebMotors de acordo com a tabela VEI_FAMILIA
        /// </returns>
        public List<ObterFamiliaMarcaWebMotorsResponseModel> ObterFamiliaMarcaWebMotors(ObterFamiliaMarcaWebMotorsRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Company 0 is rejected before any query is run.
            if (pFiltro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!");

            string commandText =
                @" SELECT MR.NOME_MARCA NomeMarca
                                      ,MR.MARCA_WEBMOTORS MarcaWebMotors
                                      ,MR.MARCA Marca
                                 FROM VEI_FAMILIA FM
                                 LEFT OUTER JOIN GER_MARCA MR ON (FM.MARCA = MR.MARCA)
                                WHERE FM.EMPRESA = :Empresa ";

            // With a family given, only that family's brand is used. Without one, the brand comes
            // from the revenda registration.
            if (!string.IsNullOrEmpty(pFiltro.Familia))
            {
                commandText += " AND FM.FAMILIA = :Familia ";
            }
            else
            {
                string Marca = new GerRevendaModulo(DbContext).ObterMarca(pFiltro.Empresa, pFiltro.Revenda, transaction);

                // If the revenda has no brand, every brand used by the company's families is
                // listed.
                if (!string.IsNullOrEmpty(Marca))
                {
                    // The brand is written into the SQL with its single quotes doubled.
                    commandText += $" AND FM.MARCA = '{Marca.Replace("'", "''")}'";
                }
            }

            // The grouping returns each brand once, however many families share it.
            commandText += " GROUP BY MR.NOME_MARCA,MR.MARCA,MR.MARCA_WEBMOTORS";

            // pFiltro provides :Empresa and :Familia, so these property names must stay aligned
            // with the SQL.
            var result = DbContext.ObterLista<ObterFamiliaMarcaWebMotorsResponseModel>(commandText, pFiltro, transaction);

            return result;
        }

        /// <summary>
        /// Métodos responsável por obter o número da próxima Familia a devida pasagem dos parâmetros.
        /// </summary>
        /// <param name="empresa">
        /// Campo Empresa da tabela VEI_FAMILIA
        /// </param>
        /// <param name="transaction">
        /// Campo para realizar uma transação.
        /// </param>
        /// <returns>
        /// Retorna o primeiro número de familia ainda não usado na tabela VEI_FAMILIA
        /// </returns>
        public int ProximoNumeroVeiFamilia(int empresa, IDbTransaction transaction = null)
        {
            var commandText = @"SELECT FAMILIA
					    FROM VEI_FAMILIA
			            WHERE EMPRESA = :empresa 
                        ORDER BY FAMILIA ";

            // FAMILIA is read as text so it can be matched against the string form of each
            // candidate number.
            var result = DbContext.ObterLista<string>(commandText, new { empresa }, transaction);

            // A company with no families starts at 1.
            if (result.Count == 0)
            {
                return 1;
            }
            else
            {
                // Returns the lowest number from 1 to 999 that is not yet a FAMILIA for the
                // company, compared as text. For example, existing families 1, 2, 4 and 7 give 3.
                // If every number from 1 to 999 is taken, First() throws
                // InvalidOperationException. Numbers above 999 are never returned.
                return int.Parse((from x in Enumerable.ToList(Enumerable.Range(1, 999)).ConvertAll(x => x.ToString()) where !result.Contains(x.ToString()) select x.ToString()).First());
            }
        }

        /// <summary>
        /// Método responsável por selecionar os campos da tabela 'vei_familia' de acordo com a marca.
        /// </summary>
        /// <param name="pFiltro">
        /// Campo 'Marca' da tabela 'vei_familia'.
        /// </param>
        /// <param name="fMultiplaEscolha">
        /// Parametro responsável por implementar uma multipla escolha.
        /// </param>
        /// <returns>
        /// Retorna o 'SelRegistro' de acordo com a Marca.
        /// </returns>
        public SelRegistro SelRegistroFamiliaMarca(SelRegistroFamiliaMarcaModel pFiltro, bool fMultiplaEscolha = false)
        {
            string WhereMarcas = "";
            string[] arrMarcas = null;

            if (!string.IsNullOrEmpty(pFiltro.Marca))
            {
                // The IN clause is added only when a brand list exists, so a null array is never
                // bound to it.
                WhereMarcas = " AND MARCA in :marca ";
                // Brands are split on commas without trimming, so "A, B" gives "A" and " B".
                arrMarcas = pFiltro.Marca.Split(',');
            }

            string commandText = $@" SELECT FAMILIA, DES_FAMILIA
                                           FROM VEI_FAMILIA
                                           WHERE EMPRESA = :empresa
                                           {WhereMarcas}
                                           ORDER BY DES_FAMILIA";

            SelRegistro selRegistroFamilia = new SelRegistro();
            selRegistroFamilia.fChaveTipoString = false;
            selRegistroFamilia.fCampoChave = "Família";
            selRegistroFamilia.fCampoDescricao = "Descrição";
            selRegistroFamilia.fSeparadorCampo = ".";
            selRegistroFamilia.fSeparadorRegistro = ",";
            selRegistroFamilia.fCommandText = commandText;
            selRegistroFamilia.Colunas = new string[2] { "Família", "Descrição" };
            // Empresa is bound by its property name, and the brand array by "marca".
            selRegistroFamilia.Parameters = new { pFiltro.Empresa, marca = arrMarcas };
            selRegistroFamilia.fIndice = 0;
            selRegistroFamilia.fMultiplaEscolha = fMultiplaEscolha;
            selRegistroFamilia.fSelecionados = pFiltro.Selecionados;
            selRegistroFamilia.execute();

            return selRegistroFamilia;
        }

        /// <summary>
        /// Método responsável por retornar a descrição e a marca de acordo com a Empresa e Familia informadas a devida pasagem dos parâmetros.
        /// </summary>
        /// <param name="empresa">
        /// Campo Empresa da tabela VEI_FAMILIA
        /// </param>
        /// <param name="familia">
        /// Campo Familia da tabela VEI_FAMILIA
        /// </param>
        /// <param name="transaction">
        /// Campo para realizar uma transação.
        /// </param>
        /// <returns>
        ///Retorna a descrição e a marca da familia
        /// </returns>
        public ModelVeiFamiliaVerifica PossuiVeiFamilia(int empresa, int familia, IDbTransaction transaction = null)
        {
            var result = DbContext.Obter<ModelVeiFamiliaVerifica>(@"SELECT DES_FAMILIA DesFamilia,
                                              MARCA Marca
                                         from VEI_FAMILIA
                                        where EMPRESA = :empresa
                                          and FAMILIA = :familia", new { empresa, familia }, transaction);

            return result;
        }

        /// <summary>
        /// Metodo responsável por verificar qual é o maior valor de 'Familia' disponível à ser usado de acordo a empresa informada e o 'LimiteMaximoFamilia'
        /// a devida pasagem dos parâmetros.
        /// </summary>
        /// <param name="empresa">
        /// Campo Empresa da tabela VEI_FAMILIA
        /// </param>
        /// <param name="limiteMaximo">
        /// Campo LimiteMaximoFamilia que o usuario determina na tela dos parametros
        /// </param>
        /// <param name="transaction">
        /// Campo para realizar uma transação.
        /// </param>
        /// <returns>
        /// Retorna o maior valor em um inteiro
        /// </returns>
        public int RetornaMaximoFamilia(int empresa, int limiteMaximo = 0, IDbTransaction transaction = null)
        {
            var commandText = @"SELECT max(FAMILIA) from VEI_FAMILIA
                                                 where EMPRESA = :empresa";

            // A positive limiteMaximo caps the result below that value. For example, with families
            // 5, 12 and 999 and a limit of 999, the result is 12.
            if (limiteMaximo > 0)
            {
                commandText += " and FAMILIA < :limiteMaximo ";
            }

            // The scalar is read as int, and that is what is returned when the company has no
            // families.
            var result = DbContext.ObterScalar<int>(commandText, new { empresa, limiteMaximo }, transaction);

            return result;
        }

        /// <summary>
        /// Métodos responsável por inserir uma familia copiada de outra empresa
        /// a devida pasagem dos parâmetros.
        /// </summary>
        /// <param name="empresa">
        /// Campo Empresa da tabela VEI_FAMILIA
        /// </param>
        /// <param name="empresaOrigem">
        /// Campo EmpresaOrigem da tabela VEI_FAMILIA
        /// </param>
        /// <param name="familiaDestino">
        /// Campo Familia da tabela VEI_FAMILIA
        /// </param>
        /// <param name="familiaOrigem">
        /// Campo FamiliaOrigem da tabela VEI_FAMILIA
        /// </param>
        /// <param name="transaction">
        /// Campo para realizar uma transação.
        /// </param>
        public void InsereVeiFamiliaAtendimento(int empresa, int empresaOrigem, int familiaDestino, int familiaOrigem, IDbTransaction transaction = null)
        {
            // Copies brand, description, status and type of one family into another company under
            // a new code. If the source does not exist, nothing is inserted and no error is
            // raised.
            DbContext.Execute(@"INSERT into VEI_FAMILIA 
                                       (EMPRESA, FAMILIA, MARCA, DES_FAMILIA, NOVO_USADO, TIPO_FAMILIA)
                                select :empresa, :familiaDestino, MARCA, DES_FAMILIA, NOVO_USADO, TIPO_FAMILIA
                                  from VEI_FAMILIA
                                 where EMPRESA = :empresaOrigem
                                   and FAMILIA = :familiaOrigem", new { empresa, familiaDestino, empresaOrigem, familiaOrigem }, transaction);
        }

        /// <summary>
        /// Métodos responsável fazer a inserção na tabela VEI_FAMILIA
        /// de acordo com a Empresa e Familia a devida pasagem dos parâmetros.
        /// </summary>
        /// <param name="empresa">
        /// Campo Empresa da tabela VEI_FAMILIA
        /// </param>
        /// <param name="empresaModeloVeiculo">
        /// Campo empresaModeloVeiculo da tabela VEI_MODELO
        /// </param>
        /// <param name="familia">
        /// Campo Familia da tabela VEI_FAMILIA
        /// </param>
        /// <param name="transaction">
        /// Campo para realizar uma transação.
        /// </param>
        public void InsereVeiFamiliaAgendamento(int empresa, int empresaModeloVeiculo, string familia, IDbTransaction transaction = null)
        {
            // Copies families, keeping their codes, from empresaModeloVeiculo into empresa.
            // NOVO_USADO is not copied.
            string commandText = @"INSERT into VEI_FAMILIA 
                               (EMPRESA, FAMILIA, MARCA, DES_FAMILIA, TIPO_FAMILIA)
                                 select :empresa, FAMILIA, MARCA, DES_FAMILIA, TIPO_FAMILIA
                                   from VEI_FAMILIA
                                  where EMPRESA = :empresaModeloVeiculo ";

            // An empty family string selects rows whose FAMILIA is null instead of matching a
            // value.
            if (string.IsNullOrEmpty(familia))
            {
                commandText += " and FAMILIA is NULL ";
            }
            else
            {
                commandText += " and FAMILIA = :familia ";
            }

            DbContext.Execute(commandText, new { empresa, empresaModeloVeiculo, familia }, transaction);
        }

        /// <summary>
        /// Métodos responsável por obter o registro da marca de acordo com a Empresa e Modelo
        /// a devida pasagem dos parâmetros.
        /// </summary>
        /// <param name="empresa">
        /// Campo Empresa da tabela VEI_FAMILIA
        /// </param>
        /// <param name="modelo">
        /// Campo Modelo da tabela VEI_MODELO
        /// </param>
        /// <param name="transaction">
        /// Campo para realizar uma transação.
        /// </param>
        /// <returns>
        /// Retorna a marca dentro da tabela VEI_FAMILIA
        /// </returns>
        public string RetornaMarcaXentryFamilia(int empresa, string modelo, IDbTransaction transaction = null)
        {
            var commandText = @"select VF.MARCA
                                                               from VEI_FAMILIA VF
                                                              inner join VEI_MODELO VM on (VM.EMPRESA = VF.EMPRESA and
                                                                                          VM.FAMILIA = VF.FAMILIA)
                                                              where VM.MODELO = :Modelo
                                                                and VM.EMPRESA = :Empresa";

            // The anonymous object supplies empresa and modelo for the :Empresa and :Modelo
            // placeholders.
            var result = DbContext.Obter<string>(commandText, new { empresa, modelo }, transaction);

            return result;
        }

        public SelRegistro SelRegistroFamiliaGrupo(SelRegistroFamiliaMarcaModel request)
        {
            var selRegFamilaGrupo = new SelRegistro();
            selRegFamilaGrupo.fChaveTipoString = false;
            selRegFamilaGrupo.fSeparadorCampo = ".";
            selRegFamilaGrupo.fSeparadorRegistro = ",";
            selRegFamilaGrupo.fCampoChave = "Família";
            selRegFamilaGrupo.fCampoDescricao = "Descrição";
            selRegFamilaGrupo.Colunas = new string[3]
            {
                "Família", "Descrição", "Grupo"
            };

            // The left join keeps families that have no group. Their group column is then empty.
            selRegFamilaGrupo.fCommandText = @"  SELECT  VFA.FAMILIA,
                                    VFA.DES_FAMILIA,
                                    VFG.DES_FAMILIA_GRUPO
                            FROM    VEI_FAMILIA VFA
                            LEFT    JOIN VEI_FAMILIA_GRUPO VFG
                            ON      VFG.EMPRESA = VFA.EMPRESA
                            AND     VFG.FAMILIA_GRUPO = VFA.FAMILIA_GRUPO
                            WHERE   VFA.EMPRESA = :Empresa
                            " + (!string.IsNullOrWhiteSpace(request.Marca) ? "AND    VFA.MARCA = :Marca" : "") +
@"
                            ORDER   BY VFA.DES_FAMILIA";

            selRegFamilaGrupo.fIndice = 0;
            selRegFamilaGrupo.fMultiplaEscolha = false;
            selRegFamilaGrupo.fSelecionados = request.Selecionados;
            // The request object is bound directly, so its Empresa and Marca properties must match
            // the placeholders.
            selRegFamilaGrupo.Parameters = request;
            selRegFamilaGrupo.execute();

            return selRegFamilaGrupo;
        }
        /// <summary>
        /// Método responsável por retornar uma lista contendo os valores e campos do SelRegistro do VeiFamilia.
        /// </summary>
        /// <param name="pFiltro">Recebe como pametro um filtro do BuscaSelRegistro</param>
        /// <param name="multiplaEscolha">Recebe como pametro uma variavel booleana pra informar se é pra utilizar mais de uma opção do select.</param>
        /// <returns>Retorna uma lista contendo o SelRegistro do VeiFamilia</returns>
        public static SelRegistro SelRegistroVeiFamilia(BuscaSelRegistro pFiltro, bool multiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fIndice = 0;
            selRegistro.fChaveTipoString = false;//Chave numérica
            selRegistro.fCampoChave = "Família";
            // There is no company filter, so families of every company are listed together.
            selRegistro.fCommandText =
                                        @" SELECT 
                                      FAMILIA,
                                      DES_FAMILIA
                                  FROM VEI_FAMILIA";

            selRegistro.Colunas = new string[] {
                                                "Família",
                                                "Descrição"};
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Turns a comma-separated value into trimmed items, for example "1, 2" gives ["1", "2"].
        /// Duplicates are kept.
        /// </summary>
        private static string[] ListaEmpresas(object empresas)
        {
            return (Convert.ToString(empresas) ?? "").Split(',').Select(e => e.Trim()).ToArray();
        }
    }
}
