/*
 * Reads and maintains salesperson rows of FAT_VENDEDOR, keyed by empresa, revenda and vendedor
 * code, and links them to GER_USUARIO users and GER_DEPARTAMENTO departments. Most members do one
 * of two things. Some build SelRegistro popup configurations: SQL text, key and description
 * columns, separators and preselection, usually followed by execute(). Others run single lookups,
 * either through DbContext with bound ":" parameters or through Conexao.GetInstance() with the
 * values formatted into the SQL text. Writes go through PostFatMntVendedor, PutFatMntVendedor,
 * DeleteFatMntVendedor and DuplicaCadastroVendedor, which validate, adjust brand-dependent flags
 * from the revenda's Marca, execute, and record a change log. Shared state is small: the funcoes
 * helper for permissions and logs, plus the Empresa, Revenda, Usuario and Selecionados properties
 * read when an instance is passed as a filter.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// The base constructor receives the context behind every DbContext call in this class. Lookups
    /// use either DbContext with named ":" placeholders bound from anonymous objects or models, or
    /// Conexao.GetInstance() returning DataSets or scalars.
    /// </summary>
    public class FatVendedorModulo : BaseModulo, IFatVendedorModulo
    {

        /// <summary>
        /// Empresa, Revenda and Usuario are read when an instance of this class is itself passed as
        /// a filter, as in SelSelecionaEmpresa, InativaVendedorEmpresas, SelRegistroVendedorFAA and
        /// SelRegistroVendedorPorTimesVendas. VerificaVendedorUsaLDV reads Usuario from the
        /// instance, so it must be set before that call.
        /// </summary>
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        /// <summary>
        /// Current popup selection string. SelSelecionaEmpresa produces it, and
        /// InativaVendedorEmpresas expects it, as "empresa.revenda" pairs joined by commas, for
        /// example "1.2,1.5".
        /// </summary>
        public string Selecionados { get; set; }

        public FatVendedorModulo() : this(null) {}

        /// <summary>
        /// Shared helper for the instance methods: permission checks (functions 521 and 394),
        /// change logs through GravaLogAlteracao, and parameter reads through BuscaParametros.
        /// Static builders can't reach this field and create their own FuncoesGerais instead.
        /// </summary>
        readonly FuncoesGerais funcoes = new FuncoesGerais();

        /// <summary>
        /// This is the context that DbContext resolves to in the methods below. Several lookups
        /// also forward an optional transaction to it, so their reads take part in a caller's open
        /// transaction.
        /// </summary>
        public FatVendedorModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        
        /// <summary>
        /// Seleciona o registro de usuario da lista
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="multiplaEscolha"></param>
        /// <param name="campoChave"></param>
        /// <param name="indice"></param>
        /// <returns></returns>
        public static SelRegistro SelRegistroBuscaVendedor(FatVendedorSelRegistro pFiltro, bool multiplaEscolha = false, string campoChave = "Cód.;Nome", int indice = 2)
        {
            // Only configures the popup. No execute() is called here, unlike most builders further
            // down, so the caller decides when the query actually runs.
            var validaRetorno = new SelRegistro();
            //Configurações para o popup.
            validaRetorno.fCaption = "Seleção de Vendedor";
            validaRetorno.fChaveTipoString = false;
            // The default key spec "Cód.;Nome" names two key columns separated by a semicolon.
            // Other composite keys in this class, such as "Emp.;Rev.", use the same ';' layout.
            validaRetorno.fCampoChave = campoChave;
            // Lists every vendedor of the empresa and revenda, whether active or not, ordered by
            // name. The two codes are formatted into the text rather than bound.
            validaRetorno.fCommandText = " select VENDEDOR, NOME from FAT_VENDEDOR " +
                                         $"  where EMPRESA = {pFiltro.empresa} AND REVENDA = {pFiltro.revenda} ORDER BY NOME";
            validaRetorno.Colunas = new string[] { "Cód.", "Nome" };
            validaRetorno.fIndice = indice;
            validaRetorno.fMultiplaEscolha = multiplaEscolha;
            // The cast reads Selecionados as declared on BuscaSelRegistro, the type through which
            // the filter exposes its previous selection.
            validaRetorno.fSelecionados = ((BuscaSelRegistro)pFiltro).Selecionados;
            return validaRetorno;
        }

        /// <summary>
        /// A call that passes only the filter binds to this overload rather than the one above. C#
        /// prefers the candidate that needs no omitted optional arguments. This version shows Nome
        /// as the description, orders by code and forces single choice.
        /// </summary>
        public static SelRegistro SelRegistroBuscaVendedor(FatVendedorSelRegistro pFiltro)
        {
            var validaRetorno = new SelRegistro();

            //Configurações para o popup.
            validaRetorno.fChaveTipoString = false;
            validaRetorno.fCampoChave = "Cód.";
            // Keeps active rows only, with a NULL ATIVO counted as active. The other overload
            // lists inactive vendedores too.
            validaRetorno.fCommandText = $"select VENDEDOR, NOME from FAT_VENDEDOR where EMPRESA = {pFiltro.empresa} and REVENDA = {pFiltro.revenda} and (ativo = 'S' or ativo is null) order by VENDEDOR";
            validaRetorno.fCampoDescricao = "Nome";
            validaRetorno.Colunas = new string[] { "Cód.", "Nome" };
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = false;
            validaRetorno.fSelecionados = ((BuscaSelRegistro)pFiltro).Selecionados;
            return validaRetorno;
        }


        /// <summary>
        /// Stricter than the previous builder: ATIVO must be exactly 'S', so rows with NULL are
        /// left out. Code '0' is excluded and ordering is by name.
        /// </summary>
        public static SelRegistro SelRegistroBuscaVendedorOrdemServicoManutencao(FatVendedorSelRegistro pFiltro)
        {
            var validaRetorno = new SelRegistro();

            //Configurações para o popup.
            validaRetorno.fChaveTipoString = false;
            validaRetorno.fCampoChave = "Cód.";
            validaRetorno.fCommandText = $"select VENDEDOR, NOME from FAT_VENDEDOR where EMPRESA = {pFiltro.empresa} and REVENDA = {pFiltro.revenda} and VENDEDOR <> '0' and ATIVO = 'S' order by nome ";
            validaRetorno.Colunas = new string[] { "Cód.", "Nome" };
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = false;
            validaRetorno.fSelecionados = ((BuscaSelRegistro)pFiltro).Selecionados;
            return validaRetorno;
        }

        /// <summary>
        /// Retorna os vendedores de acordo com a empresa e revenda
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="IncluirTodos">Inclui opcao TODOS</param>
        /// <param name="DescricaoTodos">Texto de inclusao para a opcao TODOS</param>
        /// <returns></returns>
        public List<FatVendedorModel> SelecionarVendedores(int empresa, int revenda, bool IncluirTodos = false, string DescricaoTodos = "TODOS")
        {
            // BancoDados() names the database kind, which DataHoraPSql needs to write date
            // literals in the right dialect.
            var bancodeDados = Conexao.BancoDados();
            // MontaSQLVendedoresFAA receives today's window from 00:00:00 to 23:59:59 together
            // with the revenda's Marca. The SQL it returns must expose the Usuario, Nome and
            // Disponibilidade columns read in the loop below.
            var sql = FuncoesGeraisUtils.MontaSQLVendedoresFAA(
                empresa, revenda, 
                CNPUtils.DataHoraPSql(DateTime.Now.Date, bancodeDados),
                CNPUtils.DataHoraPSql(DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59), bancodeDados),
                0, false, new GerRevendaModulo(empresa, revenda).Marca);

            // Runs through Conexao.GetInstance() instead of DbContext and returns a DataSet, not a
            // typed list.
            var dt = Conexao.GetInstance().GetData(sql);

            var lista = new List<FatVendedorModel>();

            if (IncluirTodos)
                lista.Add(new FatVendedorModel() { usuario = -1, nome = DescricaoTodos, disponibilidade = "" });

            if (dt != null && dt.Tables.Count > 0)
            {
                foreach (DataRow row in dt.Tables[0].Rows)
                {
                    var objItem = new FatVendedorModel()
                    {
                        usuario = row["Usuario"].ToString().ToInt(),
                        nome = row["Nome"].ToString(),
                        disponibilidade = row["Disponibilidade"].ToString()
                    };

                    lista.Add(objItem);
                }
            }
            return lista;
        }

        public int ObterDepartamento(int empresa, int revenda, int usuario, IDbTransaction transaction = null)
        {
            // Looks up by USUARIO rather than by vendedor code. ObterDepartamentoVendedor is the
            // counterpart keyed by vendedor code.
            string sql = " select DEPARTAMENTO from FAT_VENDEDOR    where EMPRESA = :empresa     and REVENDA = :revenda     and USUARIO = :usuario";
            // -1 is returned both when no row matches and when DEPARTAMENTO is NULL, because
            // either way the scalar comes back without a value.
            var departamento = -1;
            var departamentoNullable = DbContext.ObterScalar<int?>(sql, new { empresa, revenda, usuario }, transaction);
            if(departamentoNullable.HasValue)
            {
                departamento = departamentoNullable.Value;
            }
            return departamento;
        }

        /// <summary>
        /// Busca se o vendedor aceita colaboração de vendas
        /// </summary>
        /// <param name="Empresa">Empresa do vendedor</param>
        /// <param name="Revenda">Revenda do vendedor</param>
        /// <param name="Usuario">Usuario</param>
        public string VendedorColaboracaoVendas(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                // Defaults to "N" and stays so when no row matches, which includes a vendedor
                // whose GER_USUARIO row is inactive.
                string validaRetorno = "N";
                // COALESCE makes a NULL flag read as 'N', while a NULL GU.ATIVO counts as active.
                // The inner join means a vendedor without a GER_USUARIO row yields no row, and so
                // "N".
                string sSql = $@"select COALESCE(FV.ACEITA_COLABORACAO_VENDA, 'N') as AceitaColaboracaoVendas
                                  from FAT_VENDEDOR FV
                                 inner join GER_USUARIO GU on (GU.USUARIO = FV.USUARIO)
                                 where FV.EMPRESA = {Empresa}
                                   and FV.REVENDA = {Revenda}
                                   and FV.USUARIO = {Usuario}
                                   and COALESCE(GU.ATIVO, 'S') = 'S'";

                var objRetorno = Conexao.GetInstance().GetData(sSql);

                // Only the first row is read. The emptiness test keeps the "N" default if the cell
                // comes back blank.
                if (objRetorno.Tables[0].Rows.Count > 0 &&
                    !string.IsNullOrEmpty(objRetorno.Tables[0].Rows[0]["AceitaColaboracaoVendas"].ToString()))
                {
                    validaRetorno = objRetorno.Tables[0].Rows[0]["AceitaColaboracaoVendas"].ToString();                    
                }

                return validaRetorno;
            }
            catch (Exception ex)
            {
                // Every failure is rethrown as a plain Exception whose message appends the
                // original message. The original exception is not attached as InnerException.
                throw new Exception("Falha ao verificar se o usuário aceita colaboração de vendas. " + ex.Message);
            }
        }

        public string VendedorAtivo(int Usuario)
        {
            try
            {
                // Reads GER_USUARIO's flag, not FAT_VENDEDOR's. The result is "S" when ATIVO is
                // NULL, the stored value otherwise, and "N" when no user row exists. For example,
                // a user with ATIVO NULL yields "S" and an unknown user code yields "N".
                string validaRetorno = "N";
                string sSql = $@"select COALESCE(GU.ATIVO, 'S') ATIVO
                                  from GER_USUARIO GU
                                 where GU.USUARIO = {Usuario}";

                var objRetorno = Conexao.GetInstance().GetData(sSql);

                if (objRetorno.Tables[0].Rows.Count > 0 &&
                    !string.IsNullOrEmpty(objRetorno.Tables[0].Rows[0]["ATIVO"].ToString()))
                {
                    validaRetorno = objRetorno.Tables[0].Rows[0]["ATIVO"].ToString();
                }

                return validaRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao verificar se o usuário está ativo. " + ex.Message);
            }
        }

        /// <summary>
        /// Busca o proximo consultor para distribuir colaboração de vendas
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        public int ObterNovoConsultorColaboracaoVendas(int Empresa, int Revenda)
        {
            try
            {
                // 0 is the answer when no consultor qualifies, or when the chosen row has an empty
                // USUARIO.
                int validaRetorno = 0;
                // bancoDados decides the row-limit syntax. SQL Server gets TOP 1 inside the
                // ordered subquery. Oracle gets ROWNUM = 1 on the outer query, because Oracle
                // assigns ROWNUM before an ORDER BY at the same level, so it has to be applied
                // outside the ordered subquery.
                string bancoDados = Conexao.BancoDados();
                // Candidates are vendedores in a department identified 'V', with MESA_ATENDIMENTO
                // set and an active, named user. They are ordered by accepting collaboration first
                // ('S' sorts after 'N', hence desc), then by fewest pending ('P') activities of
                // origin 'V' scheduled between now and one month ahead, then by MESA_ATENDIMENTO.
                // For example, two accepting consultores with 3 and 1 pending give the one with 1.
                // If nobody accepts, a non-accepting one is still returned.
                string sSql = $@"select USUARIO
                                  from (select {(bancoDados == "ORACLE" ? "" : "top 1")}
		                                       GU.USUARIO, 
			                                   (select count(*) 
			                                      from CAC_CONTATO CAC, CAC_ATIVIDADE CA 
			                                     where CAC.EMPRESA = CA.EMPRESA 
			                                       and CAC.REVENDA = CA.REVENDA 
			                                       and CAC.CONTATO = CA.CONTATO 
			                                       and CAC.EMPRESA = FV.EMPRESA 
			                                       and CAC.REVENDA = FV.REVENDA 
			                                       and CA.STATUS = 'P'
			                                       and CAC.USUARIO_ENCAMINHADO = GU.USUARIO 
			                                       and CA.DTA_CONTATO_AGENDADO between {CNPUtils.DataHoraPSql(DateTime.Now, bancoDados)}
			                                                                       and {CNPUtils.DataHoraPSql(DateTime.Now.AddMonths(1), bancoDados)}
			                                       and CAC.ORIGEM = 'V'
			                                   ) CONTATOS_DIA,
		                                       FV.MESA_ATENDIMENTO, 
		                                       COALESCE(FV.ACEITA_COLABORACAO_VENDA, 'N') ACEITA_COLABORACAO_VENDA
		                                  from GER_USUARIO GU, FAT_VENDEDOR FV, GER_DEPARTAMENTO DEP 
		                                 where FV.USUARIO = GU.USUARIO 
		                                   and DEP.EMPRESA = FV.EMPRESA 
		                                   and DEP.REVENDA = FV.REVENDA 
		                                   and DEP.DEPARTAMENTO = FV.DEPARTAMENTO 
		                                   and DEP.IDENTIFICACAO = 'V'
		                                   and FV.MESA_ATENDIMENTO is not null 
		                                   and FV.EMPRESA = {Empresa}
		                                   and FV.REVENDA = {Revenda}
		                                   and COALESCE(GU.ATIVO, 'S') = 'S'
		                                   and GU.NOME is not null 
		                                 order by ACEITA_COLABORACAO_VENDA desc, CONTATOS_DIA, MESA_ATENDIMENTO) A
                                         {(bancoDados == "ORACLE" ? " WHERE ROWNUM = 1" : "")}";

                var objRetorno = Conexao.GetInstance().GetData(sSql);

                // int.Parse requires USUARIO to be integer text; a blank value has already been
                // skipped by the emptiness test.
                if (objRetorno.Tables[0].Rows.Count > 0 && 
                    !string.IsNullOrEmpty(objRetorno.Tables[0].Rows[0]["USUARIO"].ToString()))
                {
                    validaRetorno = int.Parse(objRetorno.Tables[0].Rows[0]["USUARIO"].ToString());
                }

                return validaRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha procurar novo consultor colaboração de vendas. " + ex.Message);
            }
        }
        public int ObterNovoVendedorCampanhaTDOS(int Empresa, int Revenda)
        {
            // Same limit-one pattern as ObterNovoConsultorColaboracaoVendas: TOP 1 inside the
            // subquery for SQL Server, ROWNUM = 1 outside it for Oracle.
            var bancoDados = Conexao.BancoDados();

            // Returns the vendedor code, not the user, with the fewest TOY_CAMPANHA_CLIENTE rows
            // still lacking FICHA. Ties are broken by MESA_ATENDIMENTO. Only vendedores with
            // USA_LDV 'S', an active named user of STATUS 'U', and a department with IDENTIFICACAO
            // 'V', SETOR 'V' and NOME_ABREV 'VN' compete.
            string sSql = $@"select VENDEDOR
                              from(select {(bancoDados == "ORACLE" ? "" : "top 1")}
                                           FV.VENDEDOR,
                                           (select count(*)
                                              from TOY_CAMPANHA_CLIENTE TCC
                                             where TCC.EMPRESA = FV.EMPRESA
                                               and TCC.REVENDA = FV.REVENDA
                                               and TCC.VENDEDOR = FV.VENDEDOR
                                               and TCC.FICHA is null
                                           ) CONTATOS_DIA,
                                           FV.MESA_ATENDIMENTO
                                      from GER_USUARIO GU, FAT_VENDEDOR FV, GER_DEPARTAMENTO DEP
                                     where FV.USUARIO = GU.USUARIO
                                       and DEP.EMPRESA = FV.EMPRESA
                                       and DEP.REVENDA = FV.REVENDA
                                       and DEP.DEPARTAMENTO = FV.DEPARTAMENTO
                                       and DEP.IDENTIFICACAO = 'V'
                                       and DEP.SETOR = 'V'
                                       and DEP.NOME_ABREV = 'VN'
                                       and FV.MESA_ATENDIMENTO is not null
                                       and FV.EMPRESA = {Empresa}
                                       and FV.REVENDA = {Revenda}
                                       and COALESCE(GU.ATIVO, 'S') = 'S'
                                       and GU.NOME is not null
                                       and GU.STATUS = 'U'
                                       and COALESCE(FV.USA_LDV,'N') = 'S'
                                     order by CONTATOS_DIA, MESA_ATENDIMENTO) A
                                     {(bancoDados == "ORACLE" ? " WHERE ROWNUM = 1" : "")}";

            return Conexao.GetInstance().GetScalar<int>(sSql);
        }
        /// <summary>
        /// Metodo para obter usuario vendedor
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="usuario"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public int? ObterVendedor(int empresa, int revenda, int usuario, IDbTransaction transaction = null)
        {
            // Null means the user has no vendedor row in that revenda. Callers wanting a fixed
            // default can use VendedorUsuario, which turns a missing row into 0.
            var sql = @"Select VENDEDOR
                                  from FAT_VENDEDOR 
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and USUARIO = :usuario";
            // The optional transaction lets this read run inside the caller's transaction and see
            // rows written earlier in it.
            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, usuario }, transaction);
        }

        public int ObterVendedor(int Empresa, int Revenda, long Cpf, char Ativo = 'S')
        {
            // Finds the vendedor by CPF among rows whose ATIVO equals the given flag, 'S' by
            // default; a NULL ATIVO never equals it. CPF and flag are formatted into the text.
            var sql = $@"Select VENDEDOR
                              from FAT_VENDEDOR 
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and CPF = {Cpf}
                               and ATIVO = '{Ativo}'";
            return Conexao.GetInstance().GetScalar<int>(sql);
        }

        public string ObterVendedorNome(int empresa, int revenda, int vendedor, IDbTransaction transaction = null)
        {
            try
            {
                var sql = @"Select NOME
                                  from FAT_VENDEDOR 
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and VENDEDOR = :vendedor ";
                var vendedorRetorno = DbContext.ObterScalar<string>(sql, new { empresa, revenda, vendedor }, transaction);

                // A missing row and a NULL or empty name both become "", so callers never get null
                // from this method.
                if (!string.IsNullOrEmpty(vendedorRetorno))
                {
                    return vendedorRetorno;
                }

                return "";
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception with the original message appended.
                throw new Exception("Falha obter nome do vendedor. " + ex.Message);
            }
        }

        /// <summary>
        /// Verifica se o vendedor está cadastrado
        /// </summary>
        /// <param name="Empresa">Empresa do vendedor</param>
        /// <param name="Revenda">Revenda do vendedor</param>
        /// <param name="Vendedor">Vendedor</param>
        public bool VendedorCadastrado(int Empresa, int Revenda, int Vendedor)
        {
            try
            {
                bool validaRetorno = false;
                // count(0) always returns exactly one row, so the answer is true exactly when the
                // count is above zero. The emptiness test only guards a blank cell.
                string sSql = $@"Select count(0) as Quantidade
                                  from FAT_VENDEDOR 
                                 where EMPRESA = {Empresa}
                                   and REVENDA = {Revenda}
                                   and VENDEDOR = {Vendedor}";

                var objRetorno = Conexao.GetInstance().GetData(sSql);

                if (objRetorno.Tables[0].Rows.Count > 0 &&
                    !string.IsNullOrEmpty(objRetorno.Tables[0].Rows[0]["Quantidade"].ToString()))
                {
                    validaRetorno = objRetorno.Tables[0].Rows[0]["Quantidade"].ToString().ToInt() > 0;
                }

                return validaRetorno;
            }
            catch (Exception ex)
            {
                // Same rethrow pattern as the other checks: the message is prefixed and the
                // original exception is not attached.
                throw new Exception("Falha verificar se o vendedor está cadastrado. " + ex.Message);
            }
        }

        /// <summary>
        /// Busca os vendedores para agendamento de oficina
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda do vendedor</param>
        public List<ConsultorModel> ObterConsultoresAgendaOficina(int empresa, string revenda)
        {
            try
            {
                // Only the empresa is fixed at this point. The revenda condition is added only
                // when a list is given, and the department and status conditions are appended
                // after that.
                string sSql = $@"   select FV.EMPRESA, FV.REVENDA, FV.VENDEDOR, FV.NOME
                                  from FAT_VENDEDOR FV
                                 inner join GER_DEPARTAMENTO GP on (GP.EMPRESA = FV.EMPRESA and
                                                                    GP.REVENDA = FV.REVENDA and
                                                                    GP.DEPARTAMENTO = FV.DEPARTAMENTO)
                                 where FV.EMPRESA = {empresa}";

                // An empty revenda string means every revenda of the empresa. Otherwise
                // ListaNumerica parses each entry as a number, so a non-numeric entry throws and
                // surfaces through the catch below.
                if (revenda != "")
                {
                    sSql = sSql + $"and FV.REVENDA in ({ListaNumerica(revenda)})";
                }

                // Consultores must belong to a department identified 'O', have a HORARIO_RECEPCAO,
                // and have ATIVO exactly 'S'. NULL ATIVO is excluded here.
                sSql += $@"         and GP.IDENTIFICACAO = 'O'
                                   and FV.HORARIO_RECEPCAO is not null
                                   and FV.ATIVO = 'S'
                                   order by FV.NOME";

                // ObterLista maps the EMPRESA, REVENDA, VENDEDOR and NOME columns onto
                // ConsultorModel by name.
                return Conexao.GetInstance().ObterLista<ConsultorModel>(sSql);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao obter os consultores. " + ex.Message);
            }
        }

        public List<FatVendedorUsuarioModel> ObterUsuarioVendedores(int Empresa, int Revenda, int Usuario = -1)
        {
            // The revenda's Marca decides an extra filter below, so it is read before the SQL is
            // built.
            var modulo = new GerRevendaModulo(Empresa, Revenda);
            // Returns users, not vendedor codes, from departments identified 'V' that have
            // MESA_ATENDIMENTO set and an active, named user. Usuario -1, the default, means all
            // users. For Marca "TOYO", rows with USA_LDV or ATIVO other than 'S' are dropped, with
            // NULL counting as 'S'.
            string sql = $@"select 
                                      GU.USUARIO Usuario, 
                                      GU.NOME Nome 
                                 from FAT_VENDEDOR FV 
                           inner join GER_USUARIO GU on (FV.USUARIO = GU.USUARIO
                                                     and COALESCE(GU.ATIVO, 'S') = 'S' 
                                                     and GU.NOME is not null)
                           inner join GER_DEPARTAMENTO DEP on (DEP.EMPRESA = FV.EMPRESA 
                                                           and DEP.REVENDA = FV.REVENDA 
                                                           and DEP.DEPARTAMENTO = FV.DEPARTAMENTO 
                                                           and DEP.IDENTIFICACAO = 'V') 
                                 where FV.MESA_ATENDIMENTO is not null 
                                   and FV.EMPRESA = {Empresa}
                                   and FV.REVENDA =  {Revenda}
                                   {(Usuario != -1 ? $"and GU.USUARIO = {Usuario}" : "")} 
                                   {(modulo.Marca == "TOYO" ? " and COALESCE(FV.USA_LDV, 'S') = 'S' and COALESCE(FV.ATIVO, 'S') = 'S' " : "")}
                              order by GU.NOME";
            return DbContext.ObterLista<FatVendedorUsuarioModel>(sql);
        }

        public int? BuscaUsuarioPorVendedor(int empresa, int revenda, int vendedor)
        {
            // The reverse of ObterVendedor: maps a vendedor code to its user code, null when the
            // row or its USUARIO is missing.
            var sql = @"Select USUARIO
                                  from FAT_VENDEDOR 
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and VENDEDOR = :vendedor ";
            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, vendedor });
        }

        public IList<ObterVendedoresItemResult> ObterVendedores(int empresa, int revenda, string nome = null, string login = null, bool somenteAtivos = false)
        {
            // nome and login are passed by ref because SqlObterVendedores rewrites them into LIKE
            // patterns, and the rewritten values are the ones bound below. For example, nome "ana"
            // is bound as "%ANA%", and a null or empty nome adds no condition.
            string sql = SqlObterVendedores(ref nome, ref login, false, true, somenteAtivos);
            // The anonymous object supplies the Empresa, Revenda, Nome and Login placeholders.
            // :Usuario isn't needed because this call passes usuarioComum as false.
            return DbContext.ObterLista<ObterVendedoresItemResult>(sql, new { empresa, revenda, nome, login });
        }

        /// <summary>
        /// Busca os vendedores de acordo com a empresa e revenda atual do usuário
        /// </summary>
        /// <param name="CodigoEmpresa">Código da empresa</param>
        /// <param name="CodigoRevenda">Código da revenda</param>
        public List<GestaoVendedorModel> ObterVendedores(int codigoEmpresa, int codigoRevenda, bool retornaFoto = false)
        {
            // The aliases match GestaoVendedorModel. AtualizarVendedor writes back through the
            // same names (Nome, RecebeContatos, QtdeContatos, CodigoEmpresa, CodigoRevenda,
            // Codigo), so these two methods must stay aligned.
            string sql = @" select  EMPRESA as CodigoEmpresa
                                   ,REVENDA as CodigoRevenda
                                   ,VENDEDOR as Codigo
                                   ,NOME as Nome
                                   ,RECEBE_CONTATOS as RecebeContatos
                                   ,NRO_CONTATOS as QtdeContatos";

            // FOTO_VENDEDOR is selected only when asked for. Otherwise Foto keeps its default
            // value in every returned model.
            if (retornaFoto)
            {
                sql += " ,FOTO_VENDEDOR as Foto ";
            }

            sql += @"  from FAT_VENDEDOR
                      where EMPRESA = :codigoEmpresa
                        and REVENDA = :codigoRevenda
                      order by VENDEDOR ";
            
            return DbContext.ObterLista<GestaoVendedorModel>(sql, new { codigoEmpresa, codigoRevenda });
        }

        public SQLPaginacaoResultado<ObterVendedoresItemResult> ObterVendedoresPaginado(SQLPaginacaoRequest<FatVendedorFiltroModel, FatVendedorDadosAdicionaisModel> request)
        {
            // A user with STATUS 'U' counts as a common user and sees only his own vendedor rows.
            // :Usuario is bound from DadosAdicionais for both this count and the filter added by
            // SqlObterVendedores.
            var sqlUsuarioComum = "select count(0) from GER_USUARIO where USUARIO = :Usuario and STATUS = 'U' ";
            var usuarioComum = DbContext.ExecuteScalar<int>(sqlUsuarioComum, request.DadosAdicionais) > 0;
            var nome = request.DadosAdicionais.Nome;
            var login = request.DadosAdicionais.Login;
            // ordenar is false because the paginator below adds its own ordering by FV.NOME.
            var sql = SqlObterVendedores(ref nome, ref login, usuarioComum, false);
            // The SQL refers to :Nome and :Login, and only the request reaches the paginator, so
            // the wildcard forms are copied back into it. Without this step the raw search text
            // would be bound without its % signs.
            request.DadosAdicionais.Nome = nome;
            request.DadosAdicionais.Login = login;
            return new SQLPaginacao().SQLPaginationExecute<FatVendedorFiltroModel, FatVendedorDadosAdicionaisModel, ObterVendedoresItemResult>(
                request, sql, true, "FV.NOME");
        }

        private string SqlObterVendedores(ref string nome, ref string login, bool usuarioComum = false, bool ordenar = true, bool somenteAtivos = false)
        {
            // Base query: vendedores with an active, named user, in a department identified 'O',
            // for :Empresa and :Revenda. Each later condition is appended with a leading space and
            // relies on this text ending in one.
            string sql = @"SELECT 
	                FV.VENDEDOR Vendedor 
  ,FV.NOME Nome 
  ,FV.USUARIO Usuario
FROM FAT_VENDEDOR FV 
  INNER JOIN GER_USUARIO GU ON FV.USUARIO = GU.USUARIO 
  INNER JOIN GER_DEPARTAMENTO DEP ON (DEP.EMPRESA = FV.EMPRESA
                    AND DEP.REVENDA = FV.REVENDA
                    AND DEP.DEPARTAMENTO = FV.DEPARTAMENTO 
)
  WHERE COALESCE(GU.ATIVO, 'S') = 'S' 
  AND GU.NOME IS NOT NULL 
  AND DEP.IDENTIFICACAO = 'O' 
  AND FV.EMPRESA = :Empresa AND FV.REVENDA = :Revenda ";

            // somenteAtivos requires ATIVO exactly 'S', so rows with NULL are left out.
            if (somenteAtivos)
                sql += " AND FV.ATIVO = 'S' ";

            // The search text is wrapped in % and upper-cased, but the column isn't, so whether
            // lower-case data matches depends on the database collation.
            if (!string.IsNullOrEmpty(nome))
            {
                nome = $"%{nome}%".ToUpper();
                sql += " and FV.NOME like :Nome ";
            }

            if (!string.IsNullOrEmpty(login))
            {
                login = $"%{login}%".ToUpper();
                sql += " and GU.LOGIN like :Login ";
            }

            // When this condition is added, the bound object must also provide :Usuario.
            // ObterVendedoresPaginado supplies it through DadosAdicionais.
            if (usuarioComum)
            {
                sql += " and GU.USUARIO = :Usuario ";
            }

            // Paged callers pass false and leave ordering to the paginator. Plain lists get ORDER
            // BY FV.NOME.
            if (ordenar)
                sql += " ORDER BY FV.NOME";
            return sql;
        }
        public IList<ObterVendedoresItemResult> ObterVendedoresTelevendas(FatVendedorTelAtendimentoModel request)
        {
            // The builder doesn't order, so the plain list appends ORDER BY here while the paged
            // variant lets the paginator add its own.
            string sql = SqlObterVendedoresTelevendas(request) + " ORDER BY FV.NOME ";
            // The request object itself supplies :Usuario, :Empresa and :Revenda.
            return DbContext.ObterLista<ObterVendedoresItemResult>(sql, request);
        }

        public SQLPaginacaoResultado<ObterVendedoresItemResult> ObterVendedoresTelevendasPaginado(SQLPaginacaoRequest<FatVendedorTelAtendimentoFiltroModel, FatVendedorTelAtendimentoModel> request)
        {
            return new SQLPaginacao().SQLPaginationExecute<FatVendedorTelAtendimentoFiltroModel, FatVendedorTelAtendimentoModel, ObterVendedoresItemResult>(
                request, SqlObterVendedoresTelevendas(request.DadosAdicionais), true, "FV.NOME");
        }

        private string SqlObterVendedoresTelevendas(FatVendedorTelAtendimentoModel request)
        {
            // Same common-user rule as ObterVendedoresPaginado. It costs one database round trip
            // every time this SQL is built.
            var sqlUsuarioComum = "select count(0) from GER_USUARIO where USUARIO = :Usuario and STATUS = 'U' ";
            var usuarioComum = DbContext.ExecuteScalar<int>(sqlUsuarioComum, request) > 0;

            // TEL_PARAMETRO decides which departments count. With TIPO_ATENDIMENTO 'A' or NULL,
            // departments identified 'O' or 'B' qualify; any other value admits only departments
            // whose IDENTIFICACAO equals it. For example, 'B' lists only 'B' departments, while
            // NULL lists both 'O' and 'B'. The inner join returns nothing when the revenda has no
            // TEL_PARAMETRO row.
            string sql = $@"SELECT FV.VENDEDOR,
                            FV.NOME,
                            FV.USUARIO
                       FROM FAT_VENDEDOR FV 
                      INNER JOIN GER_USUARIO GU ON FV.USUARIO = GU.USUARIO 
                      INNER JOIN GER_DEPARTAMENTO DEP ON (DEP.EMPRESA = FV.EMPRESA 
                                                      AND DEP.REVENDA = FV.REVENDA 
                                                      AND DEP.DEPARTAMENTO = FV.DEPARTAMENTO )
                      INNER JOIN TEL_PARAMETRO TP ON (TP.EMPRESA = FV.EMPRESA AND TP.REVENDA = FV.REVENDA)
                      WHERE COALESCE(GU.ATIVO, 'S') = 'S'  AND GU.NOME IS NOT NULL 
                        {(usuarioComum ? " and GU.USUARIO = :Usuario " : "")}
                        AND FV.EMPRESA = :Empresa AND FV.REVENDA = :Revenda
                        AND ((COALESCE(TP.TIPO_ATENDIMENTO,'A') = 'A' AND DEP.IDENTIFICACAO IN ('O','B')) OR (COALESCE(TP.TIPO_ATENDIMENTO,'A') != 'A' AND DEP.IDENTIFICACAO = TP.TIPO_ATENDIMENTO)) ";

            return sql;
        }

        public List<FatVendedorDepartamento> ObterListaVendedorDepartamento(int empresa, int revenda)
        {
            // All vendedores of the revenda with their department, active or not, ordered by name
            // and then code.
            string sql = @"SELECT
	                                FV.VENDEDOR,
	                                FV.NOME,
	                                FV.DEPARTAMENTO
                                FROM
	                                FAT_VENDEDOR FV
                                WHERE
	                                FV.EMPRESA = :Empresa
	                                AND FV.REVENDA = :Revenda
                                ORDER BY
	                                FV.NOME,
	                                FV.VENDEDOR";

            return DbContext.ObterLista<FatVendedorDepartamento>(sql, new { Empresa = empresa, Revenda = revenda });
        }

        public List<ListaEmpresaUsuario> SelecionaEmpresaVendedor(int empresa, int revenda, int usuario, int vendedor)
        {
            // Candidate revendas for copying a vendedor: every revenda except the current one
            // where this user has no vendedor row yet. The OR only excludes the exact current
            // empresa/revenda pair, so other revendas of the same empresa stay in.
            var sSql = @"SELECT 
                           GR.EMPRESA as Empresa, 
                          GR.REVENDA as Revenda, 
                          GR.NOME_FANTASIA as Nome
                    FROM GER_REVENDA GR 
                    WHERE ((GR.EMPRESA <> :empresa )
                       OR (GR.EMPRESA = :empresa
                      AND GR.REVENDA <> :revenda))
                      AND NOT EXISTS (SELECT FV.USUARIO 
                                        FROM FAT_VENDEDOR FV 
                                       WHERE GR.EMPRESA = FV.EMPRESA 
                                         AND GR.REVENDA = FV.REVENDA 
                                        AND FV.USUARIO = :usuario) 
                    ORDER BY GR.EMPRESA, GR.REVENDA ";
            var objretorno = DbContext.ObterLista<ListaEmpresaUsuario>(sSql, new { empresa, revenda, usuario });

            var lista = new List<ListaEmpresaUsuario>();

            // Issues one extra query per candidate revenda, so the cost grows with the number of
            // revendas listed.
            foreach (var item in objretorno)
            {
                // VerificaCodigoVendedorDuplicado returns true when the code is not used there, so
                // Status true means the vendedor code is free in that revenda. For example, if
                // code 15 already exists in 1.3, that entry gets Status false.
                bool jaExisteNaOutraEmpresaRevenda = VerificaCodigoVendedorDuplicado(item.Empresa, item.Revenda, vendedor);
                lista.Add(new ListaEmpresaUsuario()
                {
                    Empresa = item.Empresa,
                    Revenda = item.Revenda,
                    Nome = item.Nome,
                    Status = jaExisteNaOutraEmpresaRevenda
                });
            }

            return lista;
        }

        public int CodigoAutomaticoVendedor(BuscaSelRegistro model)
        {

            // An empty selection is refused with a user message before any SQL is built.
            if (string.IsNullOrEmpty(model.Selecionados))
                throw new BeltaroException("Selecione pelo menos uma revenda.");

            // A trailing comma left by the popup is dropped; [^1] reads the last character. The
            // model is changed in place, so the caller also sees the trimmed string.
            if (model.Selecionados[^1] == ',')
                model.Selecionados = model.Selecionados.Remove(model.Selecionados.Length - 1);

            // The next code is the highest VENDEDOR across the revendas in the selection, as
            // turned into a condition by SQLEmpresaRevendaCNPUtils, plus one. It is therefore
            // above every existing code in all of them. For example, maxima 12 and 30 give 31, and
            // no rows at all give COALESCE 0 + 1 = 1.
            return DbContext.ExecuteScalar<int>("select COALESCE( MAX(VENDEDOR), 0 ) as Total from FAT_VENDEDOR WHERE " + CNPUtils.SQLEmpresaRevendaCNPUtils(model.Selecionados,"EMPRESA", "REVENDA", 2, false, false)) + 1;
        }

        public bool VerificaCodigoVendedorDuplicado(int empresa, int revenda, int vendedor)
        {
            // GetSelectString aliases the table as FVE. The unqualified column names still resolve
            // because FAT_VENDEDOR is the only table in the query.
            string sql = GetSelectString() + @" where EMPRESA = :empresa and REVENDA = :revenda and VENDEDOR = :vendedor";
            var result = DbContext.Obter<FatMntVendedorModel>(sql, new { empresa, revenda, vendedor });
            // The meaning is inverted from the method name: true when no row exists, that is, when
            // the code is available.
            return result == null;
        }

        /// <summary>
        /// Verifica se existem relacionamentos inválidos, de departamento, time de venda, horario de recepção nas revendas selecionadas
        /// </summary>
        public string VerificaDuplicacaoVendedor(int EmpresaNova, int RevendaNova, int CodigoNovoVendedor, FatMntVendedorModel vendedorAntigo)
        {
            // Returns "" when the copy can proceed. A code clash returns at once with its own
            // sentence. Otherwise missing references are listed as field names, each followed by a
            // space; for example, a missing department and Saturday schedule give "Departamento
            // HorarioRecepcaoSabado ".
            string msg = "";
            var result = GetFatMntVendedor(EmpresaNova, RevendaNova, CodigoNovoVendedor);
            if (result != null)
            {
                msg += $"Código do Vendedor {CodigoNovoVendedor} já esta sendo usado na Empresa {EmpresaNova} e Revenda {RevendaNova}.";
                return msg;
            }

            // Each reference of the source vendedor must also exist in the target revenda. The
            // department is always checked; the time, schedule and Saturday schedule only when the
            // source has them set.
            string sql = "SELECT DEPARTAMENTO FROM GER_DEPARTAMENTO WHERE EMPRESA = :EmpresaNova AND REVENDA = :RevendaNova AND DEPARTAMENTO = :Departamento ";
            if (string.IsNullOrEmpty(DbContext.ObterScalar<string>(sql, new { EmpresaNova, RevendaNova, vendedorAntigo.Departamento })))
                msg += "Departamento ";

            if (vendedorAntigo.TimeVenda != null)
            {
                sql = "SELECT TIME_VENDA FROM FAT_TIME_VENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TIME_VENDA  = :TimeVenda ";
                // Binds the model itself, so :Empresa and :Revenda come from vendedorAntigo.
                // DuplicaCadastroVendedor has already set those to the target, which is why this
                // check also looks at the target revenda.
                if (string.IsNullOrEmpty(DbContext.ObterScalar<string>(sql, vendedorAntigo)))
                    msg += "TimeVenda ";
            }

            if (vendedorAntigo.HorarioRecepcao != null)
            {
                // Here the anonymous object names :EmpresaNova and :RevendaNova explicitly, so the
                // schedule checks don't depend on the model's current Empresa and Revenda.
                sql = "SELECT HORARIO_RECEPCAO FROM OFI_HORARIO_RECEPCAO WHERE EMPRESA = :EmpresaNova AND REVENDA = :RevendaNova AND HORARIO_RECEPCAO = :HorarioRecepcao ";
                if (string.IsNullOrEmpty(DbContext.ObterScalar<string>(sql, new { EmpresaNova, RevendaNova, vendedorAntigo.HorarioRecepcao })))
                    msg += "HorarioRecepcao ";
            }

            if (vendedorAntigo.HorarioRecepcaoSabado != null)
            {
                sql = "SELECT HORARIO_RECEPCAO FROM OFI_HORARIO_RECEPCAO WHERE EMPRESA = :EmpresaNova AND REVENDA = :RevendaNova AND HORARIO_RECEPCAO = :HorarioRecepcaoSabado ";
                if (string.IsNullOrEmpty(DbContext.ObterScalar<string>(sql, new { EmpresaNova, RevendaNova, vendedorAntigo.HorarioRecepcaoSabado })))
                    msg += "HorarioRecepcaoSabado ";
            }

            return msg;
        }

        public void DuplicaCadastroVendedor(DuplicaVendedor DuplicaModel)
        {
            var msgErroVerificacaoComuns = "";

            // With nothing selected there is nothing to copy, and the method returns without an
            // error.
            if (string.IsNullOrEmpty(DuplicaModel.EmpresaRevendaSelecionadas))
                return;

            // Same trailing-comma trim as CodigoAutomaticoVendedor.
            if (DuplicaModel.EmpresaRevendaSelecionadas[^1] == ',')
                DuplicaModel.EmpresaRevendaSelecionadas = DuplicaModel.EmpresaRevendaSelecionadas.Remove(DuplicaModel.EmpresaRevendaSelecionadas.Length - 1);

            // The source row is loaded once and reused as the insert object for every target. A
            // missing source stops the whole operation with a user message.
            var vendedorAtual = GetFatMntVendedor(DuplicaModel.Empresa, DuplicaModel.Revenda, DuplicaModel.Vendedor) ?? throw new BeltaroException("Vendedor não encontrado.");

            // The new code is set once for all targets. CONTATO_FLUXO_LOJA is cleared so that no
            // copy inherits the source's store-flow contact.
            vendedorAtual.Vendedor = DuplicaModel.NovoVendedor;
            vendedorAtual.ContatoFluxoLoja = null;

            // Each entry is "empresa.revenda". Empresa and Revenda are overwritten on the shared
            // object before validation, and both the validation and the insert read them from it,
            // so this assignment must come first.
            foreach (string empresaRevenda in DuplicaModel.EmpresaRevendaSelecionadas.Split(","))
            {
                vendedorAtual.Empresa = empresaRevenda.Split(".")[0].ToInt();
                vendedorAtual.Revenda = empresaRevenda.Split(".")[1].ToInt();

                var msgErroVerificacao = VerificaDuplicacaoVendedor(vendedorAtual.Empresa, vendedorAtual.Revenda, DuplicaModel.NovoVendedor, vendedorAtual);

                // A failing target is reported and skipped, not fatal; the loop goes on with the
                // next revenda.
                if (!string.IsNullOrWhiteSpace(msgErroVerificacao))
                {
                    msgErroVerificacaoComuns += $"\r\n Empresa {vendedorAtual.Empresa} Revenda {vendedorAtual.Revenda}\n";
                    msgErroVerificacaoComuns += $"Não existe as seguintes informações\n {msgErroVerificacao}" + "\n\n";
                    continue;
                }

                // Placeholders follow FatMntVendedorModel property names, the same names
                // GetSelectString uses as aliases, and are bound from vendedorAtual as it stands
                // for the current target.
                string sSql = @"insert into FAT_VENDEDOR
                                  (EMPRESA,
                                   REVENDA,
                                   VENDEDOR ,
                                   DEPARTAMENTO,
                                   NOME ,
                                   FUNCAO,
                                   USUARIO,
                                   HORARIO_RECEPCAO,
                                   CPF,
                                   FORMA_COMISSAO_MEC,
                                   COD_GM,
                                   VENDEDOR_FORDFACIL,
                                   COMISSAO,
                                   ATIVO,
                                   TIPO_VENDEDOR,
                                   HORARIO_RECEPCAO_SABADO,
                                   DTA_AUSENTE_INICIAL,
                                   DTA_AUSENTE_FINAL,
                                   RECEBE_CONTATOS,
                                   NRO_CONTATOS,
                                   EXTERNO,
                                   ENTREGA,
                                   NOTA_SATISFACAO_CLIENTE,
                                   ESPECIALISTA,
                                   DDD_TELEFONE,
                                   TELEFONE,
                                   INATIVO_CONSULTAS,
                                   CENTERBUS,
                                   MES_NAO_VALIDAR_CONTATO,
                                   LAVAGEM,
                                   VENDEDOR_BOX,
                                   TIPO_VENDEDOR_BOX,
                                   ENVIADO_H3S,
                                   DTA_LIBERACAO,
                                   PARTICIPA_FLUXO_LOJA,
                                   PERC_AGENDAMENTO,
                                   ALERTAR_CONTATOS_DO_DIA,
                                   MESA_ATENDIMENTO,
                                   QUESTIONARIO_PROVIDENCIA,
                                   CONTATO_FLUXO_LOJA,
                                   RAMAL,
                                   SENHA_RAMAL,
                                   CENTRAL_TELEFONICA,
                                   TIME_VENDA,
                                   DTA_ULT_AGENDA_PERIODO_TROCA,
                                   PARTICIPA_CHECKIN,
                                   VENDEDOR_CITROEN,
                                   COD_VW,
                                   VENDEDOR_FORDAGENDA,
                                   EMAIL,
                                   COD_STAR_FORD,
                                   VISIVEL_OPERACOES_SITE,
                                   PROMOTOR_VENDAS,
                                   ID_VENDEDOR_LANRERIA,
                                   VAL_COMISSAO_MINIMA,
                                   GRUPO_PRODUTO_LANRERIA,
                                   CODIGO_AGENDA_ONLINE,
                                   CERTIFICADO_TSA21,
                                   ACEITA_COLABORACAO_VENDA,
                                   RECEBE_AGENDAMENTO_ACESSORIOS,
                                   CONSULTOR_RECEPCAO,
                                   CONSULTOR_ENTREGA,
                                   USA_LDV,
                                   ENVIA_SOBVW,
                                   SIGLA_CONSULTOR)
                                values
                                    (:Empresa,
                                     :Revenda,
                                     :Vendedor,
                                     :Departamento,
                                     :Nome,
                                     :Funcao,
                                     :Usuario,
                                     :HorarioRecepcao,
                                     :Cpf,
                                     :FormaComissaoMec,
                                     :CodGm,
                                     :VendedorFordfacil,
                                     :Comissao,
                                     :Ativo,
                                     :TipoVendedor,
                                     :HorarioRecepcaoSabado,
                                     :DtaAusenteInicial,
                                     :DtaAusenteFinal,
                                     :RecebeContatos,
                                     :NroContatos,
                                     :Externo,
                                     :Entrega,
                                     :NotaSatisfacaoCliente,
                                     :Especialista,
                                     :DDDTelefone,
                                     :Telefone,
                                     :InativoConsultas,
                                     :Centerbus,
                                     :MesNaoValidarContato,
                                     :Lavagem,
                                     :VendedorBox,
                                     :TipoVendedorBox,
                                     :EnviadoH3S,
                                     :DtaLiberacao,
                                     :ParticipaFluxoLoja,
                                     :PercAgendamento,
                                     :AlertarContatosDoDia,
                                     :MesaAtendimento,
                                     :QuestionarioProvidencia,
                                     :ContatoFluxoLoja,
                                     :Ramal,
                                     :SenhaRamal,
                                     :CentralTelefonica,
                                     :TimeVenda,
                                     :DtaUltAgendaPeriodoTroca,
                                     :ParticipaCheckin,
                                     :VendedorCitroen,
                                     :CodVw,
                                     :VendedorFordagenda,
                                     :Email,
                                     :CodStarFord,
                                     :VisivelOperacoesSite,
                                     :PromotorVendas,
                                     :IdVendedorLanreria,
                                     :ValComissaoMinima,
                                     :GrupoProdutoLanreria,
                                     :CodigoAgendaOnline,
                                     :CertificadoTSA21,
                                     :AceitaColaboracaoVenda,
                                     :RecebeAgendamentoAcessorios,
                                     :ConsultorRecepcao,
                                     :ConsultorEntrega,
                                     :UsaLDV,
                                     :EnviaSobVW,
                                     :SiglaConsultor)";

                // Each insert runs inside the loop. Targets that passed are therefore already
                // written when the dialog below is thrown for the others.
                DbContext.Execute(sSql, vendedorAtual);
            }

            // Any collected failures become one message listing each failed revenda and its
            // missing references, shown in a dialog with a single OK button.
            if (!string.IsNullOrEmpty(msgErroVerificacaoComuns))
            {
                var botoes = new List<BeltaroButtonConfirmationModel>()
                {
                    new()
                    {
                        IdentificadorIcone = 'U',
                        PosicaoDoIcone = 'L',
                        TextoDoBotao = "OK"
                    }
                };

                var objDialogo = new BeltaroDialogConfirmationModel()
                {
                    IdentificadorIcone = '!',
                    TextoDeConfirmacao = "\r\nProblema encontrado nas seguintes revendas." + msgErroVerificacaoComuns,
                    ListaDeBotoes = botoes
                };

                // Raised with code 208 and the dialog attached. The message says confirmation is
                // needed, while the dialog itself offers only OK.
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", objDialogo);

            }

        }

        /// <summary>
        /// Retorna os vendedores para consultar
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        public List<FatVendedorConsultaSimplesModel> GetVendedorConsultaSimples(int empresa, int revenda)
        {
            // Includes inactive vendedores, so callers can read InativoConsultas to decide what to
            // show.
            var sql = "select VENDEDOR as Vendedor, NOME as Nome, INATIVO_CONSULTAS as InativoConsultas from FAT_VENDEDOR where EMPRESA = :empresa and REVENDA = :revenda";
            return DbContext.ObterLista<FatVendedorConsultaSimplesModel>(sql, new {empresa, revenda});
        }


        public FatMntVendedorModel GetFatMntVendedor(int empresa, int revenda, int vendedor)
        {
            // Callers treat a null result as "no such vendedor": VerificaDuplicacaoVendedor reads
            // it as a free code, and DuplicaCadastroVendedor turns it into a user message.
            string sql = GetSelectString() + @" where FVE.EMPRESA = :empresa and FVE.REVENDA = :revenda and FVE.VENDEDOR = :vendedor
                                    order by FVE.VENDEDOR";
            return DbContext.Obter<FatMntVendedorModel>(sql, new {empresa, revenda, vendedor});
        }

        public byte[] GetFotoVendedor(int empresa, int revenda, int vendedor)
        {
            // Returns the bytes exactly as UpdateFotoVendedor stored them.
            return DbContext.ExecuteScalar<byte[]>("select FOTO_VENDEDOR from FAT_VENDEDOR WHERE EMPRESA = :empresa and REVENDA = :revenda and VENDEDOR = :vendedor", new { empresa, revenda, vendedor });
        }

        public void UpdateFotoVendedor(int empresa, int revenda, int vendedor, IFormFile fotoVendedor)
        {
            // Starts as null, so calling without a file, or with an empty one, clears the stored
            // photo.
            byte[] fotoVendedorAux = null;

            if (fotoVendedor != null && fotoVendedor.Length > 0)
            {
                // The type check uses the declared ContentType, upper-cased: "image/jpeg" passes
                // and "image/png" is refused. The bytes themselves aren't inspected.
                var tipoImage = fotoVendedor.ContentType.ToUpper();

                if (!tipoImage.Contains("JPEG") && !tipoImage.Contains("JPG"))
                {
                    throw new BeltaroException("A foto precisar estar no formato JPEG, ou JPG.");
                }

                var fotoMemoria = new MemoryStream();

                // The whole upload is copied into memory and stored exactly as received, without
                // resizing.
                fotoVendedor.CopyTo(fotoMemoria);

                fotoVendedorAux = fotoMemoria.ToArray();
            }

            var select = @"update FAT_VENDEDOR set FOTO_VENDEDOR = :FotoVendedorAux
                                   where 
                                EMPRESA = :empresa and 
                                REVENDA = :revenda and
                                VENDEDOR = :vendedor ";


            // The FotoVendedorAux member name matches the :FotoVendedorAux placeholder. A null
            // value writes NULL into the column.
            DbContext.Execute(select, new { empresa, revenda, vendedor, FotoVendedorAux = fotoVendedorAux });
        }

        private string GetSelectString()
        {
            // Shared column list for reading FatMntVendedorModel; callers append their own WHERE
            // clause after the trailing space. AtivoInvertido is computed: 'N' becomes 'S', and
            // anything else, NULL included, becomes 'N'. The aliases are also the property names
            // that the insert and update statements bind as placeholders.
            return @"select
                                        FVE.EMPRESA as Empresa,
                                        FVE.REVENDA as Revenda,
                                        FVE.VENDEDOR as Vendedor,
                                        FVE.DEPARTAMENTO as Departamento,
                                        FVE.NOME as Nome,
                                        FVE.FUNCAO as Funcao,
                                        FVE.USUARIO as Usuario,
                                        FVE.HORARIO_RECEPCAO as HorarioRecepcao,
                                        FVE.CPF as Cpf,
                                        FVE.FORMA_COMISSAO_MEC as FormaComissaoMec,
                                        FVE.COD_GM as CodGm,
                                        FVE.VENDEDOR_FORDFACIL as VendedorFordfacil,
                                        FVE.COMISSAO as Comissao,
                                        FVE.ATIVO as Ativo,
                                        FVE.TIPO_VENDEDOR as TipoVendedor,
                                        FVE.HORARIO_RECEPCAO_SABADO as HorarioRecepcaoSabado,
                                        FVE.DTA_AUSENTE_INICIAL as DtaAusenteInicial,
                                        FVE.DTA_AUSENTE_FINAL as DtaAusenteFinal,
                                        FVE.RECEBE_CONTATOS as RecebeContatos,
                                        FVE.NRO_CONTATOS as NroContatos,
                                        FVE.EXTERNO as Externo,
                                        FVE.ENTREGA as Entrega,
                                        FVE.NOTA_SATISFACAO_CLIENTE as NotaSatisfacaoCliente,
                                        FVE.ESPECIALISTA as Especialista,
                                        FVE.DDD_TELEFONE as DDDTelefone,
                                        FVE.TELEFONE as Telefone,
                                        FVE.INATIVO_CONSULTAS as InativoConsultas,
                                        FVE.CENTERBUS as Centerbus,
                                        FVE.MES_NAO_VALIDAR_CONTATO as MesNaoValidarContato,
                                        FVE.LAVAGEM as Lavagem,
                                        FVE.VENDEDOR_BOX as VendedorBox,
                                        FVE.TIPO_VENDEDOR_BOX as TipoVendedorBox,
                                        FVE.ENVIADO_H3S as EnviadoH3S,
                                        FVE.DTA_LIBERACAO as DtaLiberacao,
                                        FVE.PARTICIPA_FLUXO_LOJA as ParticipaFluxoLoja,
                                        FVE.PERC_AGENDAMENTO as PercAgendamento,
                                        FVE.ALERTAR_CONTATOS_DO_DIA as AlertarContatosDoDia,
                                        FVE.MESA_ATENDIMENTO as MesaAtendimento,
                                        FVE.QUESTIONARIO_PROVIDENCIA as QuestionarioProvidencia,
                                        FVE.CONTATO_FLUXO_LOJA as ContatoFluxoLoja,
                                        FVE.RAMAL as Ramal,
                                        FVE.SENHA_RAMAL as SenhaRamal,
                                        FVE.CENTRAL_TELEFONICA as CentralTelefonica,
                                        FVE.TIME_VENDA as TimeVenda,
                                        FVE.DTA_ULT_AGENDA_PERIODO_TROCA as DtaUltAgendaPeriodoTroca,
                                        FVE.PARTICIPA_CHECKIN as ParticipaCheckin,
                                        FVE.VENDEDOR_CITROEN as VendedorCitroen,
                                        FVE.COD_VW as CodVw,
                                        FVE.VENDEDOR_FORDAGENDA as VendedorFordagenda,
                                        FVE.EMAIL as Email,
                                        FVE.COD_STAR_FORD as CodStarFord,
                                        FVE.VISIVEL_OPERACOES_SITE as VisivelOperacoesSite,
                                        FVE.PROMOTOR_VENDAS as PromotorVendas,
                                        FVE.ID_VENDEDOR_LANRERIA as IdVendedorLanreria,
                                        FVE.VAL_COMISSAO_MINIMA as ValComissaoMinima,
                                        FVE.GRUPO_PRODUTO_LANRERIA as GrupoProdutoLanreria,
                                        FVE.CODIGO_AGENDA_ONLINE as CodigoAgendaOnline,
                                        FVE.CERTIFICADO_TSA21 as CertificadoTSA21,
                                        FVE.ACEITA_COLABORACAO_VENDA as AceitaColaboracaoVenda,
                                        FVE.RECEBE_AGENDAMENTO_ACESSORIOS as RecebeAgendamentoAcessorios,
                                        FVE.CONSULTOR_RECEPCAO as ConsultorRecepcao,
                                        FVE.CONSULTOR_ENTREGA as ConsultorEntrega,
                                        FVE.APARECE_DIGITAL_APPOINTMENT as ApareceDigitalAppointment,
                                        FVE.USA_LDV as UsaLDV,
                                        case FVE.ATIVO when 'N' then 'S' else 'N' end as AtivoInvertido,
                                        FVE.DOCA_DESTINO_WMS as DocaDestinoWms,
                                        FVE.ENVIA_SOBVW as EnviaSobVW,
                                        FVE.SIGLA_CONSULTOR SiglaConsultor,
                                        FVE.ID_SERVICE_BOX_PSA as IdserviceBoxPsa 
                                 from FAT_VENDEDOR FVE ";
        }

        public void PostFatMntVendedor(FatMntVendedorModel model, int UsuarioSite, bool usaDrabetixDealerIntegration)
        {
            // Nome must be non-null here. It is trimmed now and stripped of single quotes just
            // before the insert.
            model.Nome = model.Nome.Trim();

            // The revenda's Marca drives the brand-specific adjustments below and the extra event
            // row written after the insert.
            var revenda = new GerRevendaModulo(model.Empresa, model.Revenda);

            DbContext.IsSqlServer();

            // An existing key is rejected before any other validation, so this is the first
            // message the user sees for a duplicate code.
            if (ExisteRegistro(model.Empresa, model.Revenda, model.Vendedor))
                throw new BeltaroException($"Já existe Vendedor com o código {model.Vendedor}");

            // Data validation runs before any write: CPF format, CPF required per brand, e-mail,
            // CPF uniqueness, absence dates and the absence report to the SOB service. In this
            // method it also runs before the permission check below.
            VerificaVendedor(model, UsuarioSite, usaDrabetixDealerIntegration);

            // For Marca "MITS" or "SUZU", EnviadoH3S is forced to 'N' whatever the form sent.
            if (revenda.Marca == "MITS" || revenda.Marca == "SUZU")
            {
                model.EnviadoH3S = 'N';
            }
            // ApareceDigitalAppointment is kept only for Marca "HOND"; every other brand stores
            // 'N'.
            if (revenda.Marca != "HOND")
            {
                model.ApareceDigitalAppointment = 'N';
            }

            // A box vendedor must have a box type, and EnviadoH3S is also forced to 'N' for it.
            if (model.VendedorBox == 'S')
            {
                if (model.TipoVendedorBox == null)
                    throw new BeltaroException("O campo Tipo Vendedor Box deve ser preenchido");

                model.EnviadoH3S = 'N';
            }

            // Function 521 gates inserts, updates and deletes of vendedores alike.
            if (!funcoes.PermissaoFuncao(UsuarioSite, 521))
            {
                throw new BeltaroException("Usuario não possui permissão para executar a função 521");
            }
          

            // A non-empty extension password is passed through DeCript before being stored. Unlike
            // PutFatMntVendedor, this path doesn't first require a '.' in the value.
            if (!string.IsNullOrEmpty(model.SenhaRamal))
            {
                model.SenhaRamal = BeltaroUtilsComponentes.DeCript(model.SenhaRamal);
            }

            // InativoConsultas mirrors ATIVO: 'S' sets it to 'N' and 'N' sets it to 'S'. Any other
            // value, including null, leaves whatever the form sent.
            if (model.Ativo == 'S')
            {
                model.InativoConsultas = 'N';
            }
            else if (model.Ativo == 'N')
            {
                model.InativoConsultas = 'S';
            }

            // A missing EnviaSobVW defaults to 'S' on insert. The update path has no such default.
            if (model.EnviaSobVW == null)
                model.EnviaSobVW = 'S';

            // Single quotes are removed from the name, so "A'B" is stored as "AB".
            model.Nome = model.Nome.Replace("'", "");


            // Every column maps to the model property with the same name as GetSelectString's
            // alias. Adding a column means touching this list, the update list and GetSelectString
            // together.
            string sql = @"insert into FAT_VENDEDOR
                                  (EMPRESA,
                                   REVENDA,
                                   VENDEDOR ,
                                   DEPARTAMENTO,
                                   NOME ,
                                   FUNCAO,
                                   USUARIO,
                                   HORARIO_RECEPCAO,
                                   CPF,
                                   FORMA_COMISSAO_MEC,
                                   COD_GM,
                                   VENDEDOR_FORDFACIL,
                                   COMISSAO,
                                   ATIVO,
                                   TIPO_VENDEDOR,
                                   HORARIO_RECEPCAO_SABADO,
                                   DTA_AUSENTE_INICIAL,
                                   DTA_AUSENTE_FINAL,
                                   RECEBE_CONTATOS,
                                   NRO_CONTATOS,
                                   EXTERNO,
                                   ENTREGA,
                                   NOTA_SATISFACAO_CLIENTE,
                                   ESPECIALISTA,
                                   DDD_TELEFONE,
                                   TELEFONE,
                                   INATIVO_CONSULTAS,
                                   CENTERBUS,
                                   MES_NAO_VALIDAR_CONTATO,
                                   LAVAGEM,
                                   VENDEDOR_BOX,
                                   TIPO_VENDEDOR_BOX,
                                   ENVIADO_H3S,
                                   DTA_LIBERACAO,
                                   PARTICIPA_FLUXO_LOJA,
                                   PERC_AGENDAMENTO,
                                   ALERTAR_CONTATOS_DO_DIA,
                                   MESA_ATENDIMENTO,
                                   QUESTIONARIO_PROVIDENCIA,
                                   CONTATO_FLUXO_LOJA,
                                   RAMAL,
                                   SENHA_RAMAL,
                                   CENTRAL_TELEFONICA,
                                   TIME_VENDA,
                                   DTA_ULT_AGENDA_PERIODO_TROCA,
                                   PARTICIPA_CHECKIN,
                                   VENDEDOR_CITROEN,
                                   COD_VW,
                                   VENDEDOR_FORDAGENDA,
                                   EMAIL,
                                   COD_STAR_FORD,
                                   VISIVEL_OPERACOES_SITE,
                                   PROMOTOR_VENDAS,
                                   ID_VENDEDOR_LANRERIA,
                                   VAL_COMISSAO_MINIMA,
                                   GRUPO_PRODUTO_LANRERIA,
                                   CODIGO_AGENDA_ONLINE,
                                   CERTIFICADO_TSA21,
                                   ACEITA_COLABORACAO_VENDA,
                                   RECEBE_AGENDAMENTO_ACESSORIOS,
                                   CONSULTOR_RECEPCAO,
                                   CONSULTOR_ENTREGA,
                                   APARECE_DIGITAL_APPOINTMENT,
                                   USA_LDV,
                                   DOCA_DESTINO_WMS,
                                   ENVIA_SOBVW,
                                   ID_SERVICE_BOX_PSA,
                                   SIGLA_CONSULTOR)
                                values
                                    (:Empresa,
                                     :Revenda,
                                     :Vendedor,
                                     :Departamento,
                                     :Nome,
                                     :Funcao,
                                     :Usuario,
                                     :HorarioRecepcao,
                                     :Cpf,
                                     :FormaComissaoMec,
                                     :CodGm,
                                     :VendedorFordfacil,
                                     :Comissao,
                                     :Ativo,
                                     :TipoVendedor,
                                     :HorarioRecepcaoSabado,
                                     :DtaAusenteInicial,
                                     :DtaAusenteFinal,
                                     :RecebeContatos,
                                     :NroContatos,
                                     :Externo,
                                     :Entrega,
                                     :NotaSatisfacaoCliente,
                                     :Especialista,
                                     :DDDTelefone,
                                     :Telefone,
                                     :InativoConsultas,
                                     :Centerbus,
                                     :MesNaoValidarContato,
                                     :Lavagem,
                                     :VendedorBox,
                                     :TipoVendedorBox,
                                     :EnviadoH3S,
                                     :DtaLiberacao,
                                     :ParticipaFluxoLoja,
                                     :PercAgendamento,
                                     :AlertarContatosDoDia,
                                     :MesaAtendimento,
                                     :QuestionarioProvidencia,
                                     :ContatoFluxoLoja,
                                     :Ramal,
                                     :SenhaRamal,
                                     :CentralTelefonica,
                                     :TimeVenda,
                                     :DtaUltAgendaPeriodoTroca,
                                     :ParticipaCheckin,
                                     :VendedorCitroen,
                                     :CodVw,
                                     :VendedorFordagenda,
                                     :Email,
                                     :CodStarFord,
                                     :VisivelOperacoesSite,
                                     :PromotorVendas,
                                     :IdVendedorLanreria,
                                     :ValComissaoMinima,
                                     :GrupoProdutoLanreria,
                                     :CodigoAgendaOnline,
                                     :CertificadoTSA21,
                                     :AceitaColaboracaoVenda,
                                     :RecebeAgendamentoAcessorios,
                                     :ConsultorRecepcao,
                                     :ConsultorEntrega,
                                     :ApareceDigitalAppointment,
                                     :UsaLDV,
                                     :DocaDestinoWms,
                                     :EnviaSobVW,
                                     :IdserviceBoxPsa,
                                     :SiglaConsultor)";
            DbContext.Execute(sql, model);

            // The change log uses action "I" and the key "empresa-revenda-vendedor". The same
            // model is passed as both the before and after image.
            funcoes.GravaLogAlteracao(model.Empresa, model.Revenda, "I","FAT_VENDEDOR", $"{model.Empresa}-{model.Revenda}-{model.Vendedor}", model, model);

            // Marca "HOND" also gets a HON_EVENTO_DIGITAL row of type 'CON', subtype 'I', with
            // COD_RETORNO 1 and the other trailing columns null.
            if (revenda.Marca == "HOND")
            {
                // The next ID_EVENTO is computed as the current MAX plus one; for example, MAX 41
                // gives 42.
                var sqlGetMaxIdEvento = @"SELECT MAX(ID_EVENTO) FROM HON_EVENTO_DIGITAL";
                var resultIdEvento = DbContext.Obter<string>(sqlGetMaxIdEvento);

                var sql2 = $@"INSERT INTO HON_EVENTO_DIGITAL(EMPRESA, REVENDA, ID_EVENTO, TIPO_EVENTO, SUBTIPO_EVENTO, DTA_INCLUSAO,
                                            VENDEDOR, HORARIO_RECEPCAO, CONTATO, DTA_ENVIO, PROTOCOLO, COD_RETORNO, MENSAGEM)
                                      values(:empresa, :revenda, :resultadoIdEvento, 'CON', 'I', :dtaInclusao, 
                                            :vendedor, :horarioRecepcao, null, null, null, 1, null)";
                // dtaInclusao is the application server's clock, not the database's.
                DbContext.Execute(sql2, new { empresa = model.Empresa, revenda = model.Revenda, resultadoIdEvento = resultIdEvento.ToInt() + 1, dtaInclusao = DateTime.Now, vendedor = model.Vendedor, horarioRecepcao = model.HorarioRecepcao });
            }
        }

        public bool VendedorPossuiFichaPendente(int usuario, int empresa, int revenda)
        {
            // Counts fichas whose main contact is forwarded to the user and whose TEMPERATURA is
            // one of the listed codes. PutFatMntVendedor uses a positive count to block turning
            // USA_LDV off.
            var sql = @"select count(0) 
                        from CAC_CONTATO CC
                            inner join CAC_FICHA CF on (CF.EMPRESA = CC.EMPRESA and CF.REVENDA = CC.REVENDA and CF.CONTATO_PRINCIPAL = CC.CONTATO)
                            where CF.TEMPERATURA in ('A', 'B', 'S', 'D', 'F', 'P', 'U' )
                               and CC.USUARIO_ENCAMINHADO = :usuario
                               AND CC.EMPRESA = :empresa
                               AND CC.REVENDA = :revenda";

            var fichasAbertas = DbContext.ObterScalar<long>(sql, new {usuario, empresa, revenda});

            if (fichasAbertas > 0)
            {
                return true;
            }

            return false;
        }

        public void PutFatMntVendedor(FatMntVendedorModel model, int Vendedor, int UsuarioSite)
        {
            model.Nome = model.Nome.Trim();
            // Unlike PostFatMntVendedor, the permission check here runs before anything else.
            if (!funcoes.PermissaoFuncao(UsuarioSite, 521))
            {
                throw new BeltaroException("Usuario não possui permissão para executar a função 521");
            }
            var revenda = new GerRevendaModulo(model.Empresa, model.Revenda);

            DbContext.IsSqlServer();

            // Same brand rules as on insert: EnviadoH3S 'N' for "MITS" and "SUZU", and
            // ApareceDigitalAppointment only for "HOND".
            if(revenda.Marca == "MITS" || revenda.Marca == "SUZU")
            {
                model.EnviadoH3S = 'N';
            }
            if (revenda.Marca != "HOND")
            {
                model.ApareceDigitalAppointment = 'N';
            }

            if (model.VendedorBox == 'S')
            {
                if (model.TipoVendedorBox == null)
                    throw new BeltaroException("O campo Tipo Vendedor Box deve ser preenchido");

                model.EnviadoH3S = 'N';
            }

            // The stored row is read by the original code before any change. It feeds the "TOYO"
            // checks below and serves as the before image in the change log.
            var sSql = GetSelectString() + "where EMPRESA = :Empresa and REVENDA = :Revenda and VENDEDOR = :Vendedor";
            var vendedorSemEdicao = DbContext.Obter<FatMntVendedorModel>(sSql, new { model.Empresa, model.Revenda, Vendedor });
            if (revenda.Marca == "TOYO")
            {
                // For Marca "TOYO", deactivating a vendedor who is currently active (NULL counts
                // as active) is refused while the form still has USA_LDV 'S'. The user must clear
                // USA_LDV first.
                if (vendedorSemEdicao.Ativo.GetValueOrDefault('S') == 'S' && model.Ativo == 'N' && model.UsaLDV == 'S')
                {
                    throw new BeltaroException("Desabilite antes a opção USA_LDV");
                }
                // Switching USA_LDV from a stored 'S' to off (null counts as 'N') is refused while
                // VendedorPossuiFichaPendente finds pending fichas for the vendedor's user.
                if (vendedorSemEdicao.UsaLDV == 'S')
                {
                    if (model.UsaLDV.GetValueOrDefault('N') == 'N' && VendedorPossuiFichaPendente(model.Usuario.ToInt(), model.Empresa, model.Revenda))
                    {
                        throw new BeltaroException("O vendedor ainda possui ficha pendente no LDV.");
                    }
                }
            }

            // Only a non-empty value containing '.' is passed through DeCript. Any other value is
            // stored as sent.
            if (!string.IsNullOrEmpty(model.SenhaRamal) && model.SenhaRamal.Contains("."))
            {
                model.SenhaRamal = BeltaroUtilsComponentes.DeCript(model.SenhaRamal);
            }

            // Same ATIVO-to-InativoConsultas mirroring as on insert.
            if (model.Ativo == 'S')
            {
                model.InativoConsultas = 'N';
            }
            else if (model.Ativo == 'N')
            {
                model.InativoConsultas = 'S';
            }

            model.Nome = model.Nome.Replace("'", "");

            // The WHERE uses the Vendedor argument formatted into the text, while SET VENDEDOR
            // binds model.Vendedor. An edit can therefore renumber a vendedor: Vendedor 15 with
            // model.Vendedor 20 moves row 15 to code 20.
            string sql = $@"Update FAT_VENDEDOR set 
                                      VENDEDOR = :Vendedor,
                                      DEPARTAMENTO = :Departamento,
                                      NOME = :Nome,
                                      FUNCAO = :Funcao,
                                      USUARIO = :Usuario,
                                      HORARIO_RECEPCAO = :HorarioRecepcao,
                                      CPF = :Cpf,
                                      FORMA_COMISSAO_MEC = :FormaComissaoMec,
                                      COD_GM = :CodGm,
                                      VENDEDOR_FORDFACIL = :VendedorFordfacil,
                                      COMISSAO = :Comissao,
                                      ATIVO = :Ativo,
                                      TIPO_VENDEDOR = :TipoVendedor,
                                      HORARIO_RECEPCAO_SABADO = :HorarioRecepcaoSabado,
                                      DTA_AUSENTE_INICIAL = :DtaAusenteInicial,
                                      DTA_AUSENTE_FINAL = :DtaAusenteFinal,
                                      RECEBE_CONTATOS = :RecebeContatos,
                                      NRO_CONTATOS = :NroContatos,
                                      EXTERNO = :Externo,
                                      ENTREGA = :Entrega,
                                      NOTA_SATISFACAO_CLIENTE = :NotaSatisfacaoCliente,
                                      ESPECIALISTA = :Especialista,
                                      DDD_TELEFONE = :DDDTelefone,
                                      TELEFONE = :Telefone,
                                      INATIVO_CONSULTAS = :InativoConsultas,
                                      CENTERBUS = :Centerbus,
                                      MES_NAO_VALIDAR_CONTATO = :MesNaoValidarContato,
                                      LAVAGEM = :Lavagem,
                                      VENDEDOR_BOX = :VendedorBox,
                                      TIPO_VENDEDOR_BOX = :TipoVendedorBox,
                                      ENVIADO_H3S = :EnviadoH3S,
                                      DTA_LIBERACAO = :DtaLiberacao,
                                      PARTICIPA_FLUXO_LOJA = :ParticipaFluxoLoja,
                                      PERC_AGENDAMENTO = :PercAgendamento,
                                      ALERTAR_CONTATOS_DO_DIA = :AlertarContatosDoDia,
                                      MESA_ATENDIMENTO = :MesaAtendimento,
                                      QUESTIONARIO_PROVIDENCIA = :QuestionarioProvidencia,
                                      CONTATO_FLUXO_LOJA = :ContatoFluxoLoja,
                                      RAMAL = :Ramal,
                                      SENHA_RAMAL = :SenhaRamal,
                                      CENTRAL_TELEFONICA = :CentralTelefonica,
                                      TIME_VENDA = :TimeVenda,
                                      DTA_ULT_AGENDA_PERIODO_TROCA = :DtaUltAgendaPeriodoTroca,
                                      PARTICIPA_CHECKIN = :ParticipaCheckin,
                                      VENDEDOR_CITROEN = :VendedorCitroen,
                                      COD_VW = :CodVw,
                                      VENDEDOR_FORDAGENDA = :VendedorFordagenda,
                                      EMAIL = :Email,
                                      COD_STAR_FORD = :CodStarFord,
                                      VISIVEL_OPERACOES_SITE = :VisivelOperacoesSite,
                                      PROMOTOR_VENDAS = :PromotorVendas,
                                      ID_VENDEDOR_LANRERIA = :IdVendedorLanreria,
                                      VAL_COMISSAO_MINIMA = :ValComissaoMinima,
                                      GRUPO_PRODUTO_LANRERIA = :GrupoProdutoLanreria,
                                      CODIGO_AGENDA_ONLINE = :CodigoAgendaOnline,
                                      CERTIFICADO_TSA21 = :CertificadoTSA21,
                                      ACEITA_COLABORACAO_VENDA = :AceitaColaboracaoVenda,
                                      RECEBE_AGENDAMENTO_ACESSORIOS = :RecebeAgendamentoAcessorios,
                                      CONSULTOR_RECEPCAO = :ConsultorRecepcao,
                                      CONSULTOR_ENTREGA = :ConsultorEntrega,
                                      APARECE_DIGITAL_APPOINTMENT = :ApareceDigitalAppointment,
                                      USA_LDV = :UsaLDV,
                                      DOCA_DESTINO_WMS = :DocaDestinoWms,
                                      ENVIA_SOBVW = :EnviaSobVW,
                                      SIGLA_CONSULTOR = :SiglaConsultor,
                                      ID_SERVICE_BOX_PSA = :IdserviceBoxPsa 
            where 
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    VENDEDOR = {Vendedor}";

            DbContext.Execute(sql, model);


            // The "HOND" event row uses subtype 'U' and the original code passed as Vendedor, not
            // the possibly changed model.Vendedor.
            if (revenda.Marca == "HOND")
            {
                var sqlGetMaxIdEvento = @"SELECT MAX(ID_EVENTO) FROM HON_EVENTO_DIGITAL";
                var resultIdEvento = DbContext.Obter<string>(sqlGetMaxIdEvento);

                var sql2 = $@"INSERT INTO HON_EVENTO_DIGITAL(EMPRESA, REVENDA, ID_EVENTO, TIPO_EVENTO, SUBTIPO_EVENTO, DTA_INCLUSAO,
                                            VENDEDOR, HORARIO_RECEPCAO, CONTATO, DTA_ENVIO, PROTOCOLO, COD_RETORNO, MENSAGEM)
                                      values(:empresa, :revenda, :resultadoIdEvento, 'CON', 'U', :dtaInclusao, 
                                            :vendedor, :horarioRecepcao, null, null, null, 1, null)";
                DbContext.Execute(sql2, new { empresa = model.Empresa, revenda=model.Revenda, resultadoIdEvento = resultIdEvento.ToInt() + 1, dtaInclusao = DateTime.Now, vendedor = Vendedor, horarioRecepcao = model.HorarioRecepcao });
            }

            // Logged as action "A" with the stored row as before and the model as after. The log
            // key uses the model's code, which is the new code after a renumbering.
            funcoes.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "FAT_VENDEDOR", $"{model.Empresa}-{model.Revenda}-{model.Vendedor}", vendedorSemEdicao, model);
        }

        public void DeleteFatMntVendedor(int empresa, int revenda, int vendedor, int UsuarioSite)
        {
            if (!funcoes.PermissaoFuncao(UsuarioSite, 521))
                throw new BeltaroException("Usuario não possui permissão para executar a função 521");

            // The row is read before deletion so the log keeps a copy of it. Here the key values
            // are formatted into the text.
            var sSql = GetSelectString() + $"where EMPRESA = {empresa} and REVENDA = {revenda} and VENDEDOR = {vendedor}";
            var vendedorDelete = DbContext.Obter<FatMntVendedorModel>(sSql);
            string sql = @"delete from FAT_VENDEDOR 
                                where
                                    EMPRESA = :empresa and
                                    REVENDA = :revenda and
                                    VENDEDOR = :vendedor";

            DbContext.Execute(sql, new { empresa, revenda, vendedor });
            // Logged as action "E", with the deleted row passed as both the before and after
            // image.
            funcoes.GravaLogAlteracao(empresa, revenda, "E", "FAT_VENDEDOR", $"{empresa}-{revenda}-{vendedor}", vendedorDelete,vendedorDelete);
        }

        public bool ExisteRegistro(int Empresa, int Revenda, int Vendedor, IDbTransaction transaction = null)
        {
            // Delegates to the general ExisteRegistro with table, condition and bound values,
            // forwarding the optional transaction.
            string sCondicao = @"EMPRESA = :Empresa 
                    and REVENDA = :Revenda
                    and VENDEDOR = :Vendedor";
            return ExisteRegistro("FAT_VENDEDOR", sCondicao, new { Empresa, Revenda, Vendedor }, transaction);
        }

        public SelRegistro SelSelecionaEmpresa(FatVendedorModulo pFiltro)
        {
            // Configures, without running, a multi-select list of revendas. The instance passed in
            // supplies the current Empresa, Revenda, Usuario and the previous Selecionados.
            var vRetorno = new SelRegistro();

            vRetorno.fChaveTipoString = false;
            // '.' between fields and ',' between records give selections such as "1.2,1.5", the
            // layout DuplicaCadastroVendedor and InativaVendedorEmpresas split.
            vRetorno.fSeparadorCampo = ".";
            vRetorno.fSeparadorRegistro = ",";
            vRetorno.fCampoChave = "Emp.;Rev.";
            vRetorno.Colunas = new string[] { "Emp.", "Rev.", "Nome"};
            // Same candidate set as SelecionaEmpresaVendedor: revendas other than the current one
            // where the user has no vendedor row. Here the values are formatted into the text.
            vRetorno.fCommandText = $@"SELECT 
                           GR.EMPRESA as Empresa, 
                          GR.REVENDA as Revenda, 
                          GR.NOME_FANTASIA as Nome
                    FROM GER_REVENDA GR 
                    WHERE ((GR.EMPRESA <> {pFiltro.Empresa} )
                       OR (GR.EMPRESA = {pFiltro.Empresa}
                      AND GR.REVENDA <> {pFiltro.Revenda}))
                      AND NOT EXISTS (SELECT FV.USUARIO 
                                        FROM FAT_VENDEDOR FV 
                                       WHERE GR.EMPRESA = FV.EMPRESA 
                                         AND GR.REVENDA = FV.REVENDA 
                                        AND FV.USUARIO = {pFiltro.Usuario}) 
                    ORDER BY GR.EMPRESA, GR.REVENDA ";
            vRetorno.fIndice = 0;
            vRetorno.fMultiplaEscolha = true;
            vRetorno.fSelecionados = pFiltro.Selecionados;
            
            return vRetorno;
        }
        
        public void InativaVendedorEmpresas(FatVendedorModulo pFiltro)
        {
            // Each entry must be "empresa.revenda". Every listed revenda gets its rows deactivated
            // and hidden from consultations.
            var predicateEmpresaRevenda = pFiltro.Selecionados.Split(",");
            foreach (var empresaRevenda in predicateEmpresaRevenda)
            {
                var lista = empresaRevenda.Split(".");
                var sql = @"UPDATE FAT_VENDEDOR 
                                        SET ATIVO = 'N', 
                                        INATIVO_CONSULTAS = 'S'
                                    WHERE EMPRESA = :Empresa and REVENDA = :Revenda 
                                     AND USUARIO = :Usuario";

                // Matches by USUARIO, so every vendedor row of that user in the revenda is
                // affected, whatever its code.
                DbContext.Execute(sql, new { Empresa = lista[0].ToInt(), Revenda = lista[1].ToInt(), pFiltro.Usuario });
            }
        }

        /// <summary>
        ///  Grava em um arquivo de log diário as ocorrências de chamada ao serviço SOB da VW, identificando a empresa e revenda.
        /// </summary>
        /// <param name="Comando">Informe um texto</param>
        public void GravaLogSob(string Comando, int Empresa, int Revenda)
        {
            GerRevendaModulo gerRev = new GerRevendaModulo(Empresa, Revenda);
            // DirArquivos is concatenated without a separator, so it must already end with one.
            var dir = gerRev.DirArquivos;
            // One file per day. Month and day aren't zero-padded, so the 5th day of month 3 gives
            // a name ending in "_3_5.txt".
            var file = dir + "LogBeltaroSOBVW" + DateTime.Now.Year.ToString() + "_" + DateTime.Now.Month.ToString() + "_" + DateTime.Now.Day.ToString() + ".txt";
            StreamWriter arquivo;
            // The file is created on the first write of the day and appended to after that.
            if (!File.Exists(file))
                arquivo = File.CreateText(file);
            else
                arquivo = File.AppendText(file);
            // In this format "zzz" writes the UTC offset, such as -03:00, rather than fractions of
            // a second. Empresa and revenda are written before the message text.
            arquivo.WriteLine(DateTime.Now.ToString("dd'-'MM'-'yy HH:mm:ss.zzz") + " Emp.Rev " + $@"{Empresa}" + "." + $@"{Revenda}" + " - " + Comando);
            arquivo.Close();
        }

        /// <summary>
        ///  Método para verificar a alteração de um vendedor com marca RENA e informar a agenda
        /// </summary>
        public void VerificaAlteracaoRENA(FatMntVendedorModel model)
        {
            GerRevendaModulo revenda = new GerRevendaModulo(model.Empresa, model.Revenda);
            // The online-agenda setting is read on every call, even when the Marca turns out not
            // to be "RENA".
            string utilizaAgendaOnline = new RenParametroModulo().UtilizaAgendaOnline(model.Empresa, model.Revenda);

            // Runs only for Marca "RENA" with the agenda setting present and a CodigoAgendaOnline
            // filled on the vendedor.
            if (revenda.Marca == "RENA" && utilizaAgendaOnline != null && model.CodigoAgendaOnline != null)
            {
                if (model.Ativo == 'N')
                {
                    // The date literal is written in the dialect of the current database and holds
                    // today's date.
                    var dtaAtual = CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());
                    // Deactivation is refused while the vendedor has workshop appointments with
                    // STATUS 'AE' dated after today.
                    if (int.Parse(funcoes.BuscaParametros(new string[] { "count(*) as Total" }, "OFI_ATENDIMENTO", new string[]
                            {
                            $" EMPRESA = {model.Empresa} and REVENDA = {model.Revenda} " +
                            $"and VENDEDOR_AGENDADO = {model.Vendedor} and STATUS = 'AE' and DTA_AGENDAMENTO > {dtaAtual}"
                            }).Tables[0].Rows[0]["Total"].ToString()) > 0)
                    {
                        throw new BeltaroException("Usuário possui agendamento da Oficina em aberto, impossível inativar.");
                    }
                }

                AgendamentoRenaultModulo agendamentoRENA = new AgendamentoRenaultModulo();

                // Name, CPF and active flag are then sent to the online agenda, including a
                // deactivation that passed the check above.
                agendamentoRENA.AtualizaVendedorAgendaRenault(utilizaAgendaOnline, model.CodigoAgendaOnline, model.Nome, model.Cpf, model.Ativo, model.Empresa, model.Revenda);
            }
        }

        /// <summary>
        /// Verifica se existe um vendedor para o usuario em questão parametrizado
        /// </summary>
        /// <returns>quando existe retorna true caso contrario retorna false</returns>
        public bool VerificaVendedor(int empresa, int revenda, int usuario, bool exception = true)
        {
            bool retorno = true;
            // Reads DEPARTAMENTO, so a row whose department is NULL counts as missing too.
            var vendedor = DbContext.ObterScalar<int?>(@"SELECT DEPARTAMENTO
                                    FROM FAT_VENDEDOR
                                    WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda 
                                    AND USUARIO = :usuario ", new { empresa, revenda, usuario });
            // With exception true, the default, a missing vendedor throws error 2031 with the menu
            // path for registering one. With false, the method returns false instead.
            if (!vendedor.HasValue)
            {
                if (exception)
                {
                    throw new BeltaroException(string.Format("[Erro 2031] Usuário [{0}] não está cadastrado como Vendedor na empresa [{1}] e revenda [{2}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.", usuario, empresa, revenda));
                }
                else
                {
                    retorno = false;
                }
            }
            return retorno;
        }

        /// <summary>
        /// Validates the data before an insert. Check order: CPF format, CPF required per brand,
        /// e-mail for Drabetix, CPF uniqueness, absence dates, and then the absence report to VW SOB.
        /// </summary>
        public void VerificaVendedor(FatMntVendedorModel model, int UsuarioSite, bool usaDrabetixDealerIntegration)
        {
            // Left-pads the CPF with zeros to 11 characters: "1234567890" becomes "01234567890",
            // and a null CPF becomes a string of 11 zeros. A CPF longer than 11 characters makes
            // the count negative, and the string constructor throws ArgumentOutOfRangeException.
            var cpf = model.Cpf != null ? new string('0',11-model.Cpf.Length) : new string('0', 11);
            cpf += model.Cpf;
            // The validity check runs before the required-field checks, so even an empty CPF goes
            // through CPFValido in its padded form.
            if (!CNPUtils.CPFValido(cpf))
            {
                throw new BeltaroException("CPF informado não é válido.");
            }
            var revenda = new GerRevendaModulo(model.Empresa, model.Revenda);
            var marca = revenda.Marca;
            var tipoMarca = revenda.TipoMarca;

            // FORD, PEUG, CITR and Drabetix Dealer Integration require a CPF.
            if (string.IsNullOrEmpty(model.Cpf))
            {
                if (marca == "FORD" ||
                    marca == "PEUG" ||
                    marca == "CITR" ||
                    usaDrabetixDealerIntegration)
                    throw new BeltaroException("O campo CPF deve ser preenchido");
            }

            // Mercedes-Benz trucks (brand RENNOTIA, type 'C') also require a CPF.
            if (marca == "RENNOTIA" && tipoMarca == "C" && string.IsNullOrEmpty(model.Cpf))
            {
                throw new BeltaroException("Para concessionárias Mercedes-Benz Caminhões, o CPF do Vendedor é obrigatório.");
            }

            // An e-mail is checked only when the Drabetix integration is on and an e-mail was given.
            if (usaDrabetixDealerIntegration && !string.IsNullOrEmpty(model.Email))
            {
                var existeArroba = CNPUtils.ValidaEnderecoEmail(model.Email);
                if (!existeArroba)
                    throw new BeltaroException("Essa empresa utiliza o Processo Drabetix Dealer Integration. " +
                                            "Não é possível prosseguir pois o 'E-mail do Vendedor' está com Formato Inválido");
            }

            // Uniqueness is checked only among active vendedores of the same revenda and excludes
            // this code, so saving a vendedor with his own CPF is not a clash.
            if (!string.IsNullOrEmpty(model.Cpf))
            {
                // The padded CPF text is written into the SQL; Vendedor, Empresa and Revenda are
                // bound from the model.
                var sqlCpf = @"select min(NOME) as NOME 
                                         from FAT_VENDEDOR
                                         where CPF = " + cpf + @"
                                         and ATIVO = 'S'
                                         and VENDEDOR <> :Vendedor
                                         and EMPRESA = :Empresa
                                         and REVENDA = :Revenda";
                FatMntVendedorModel retorno = DbContext.Obter<FatMntVendedorModel>(sqlCpf, model);
                // min(NOME) always returns one row, NULL when nothing matched, so the test looks
                // at Nome and not only at whether a row came back.
                if (retorno != null && !string.IsNullOrEmpty(retorno.Nome))
                {
                    throw new BeltaroException("Já existe vendedor cadastrado com este CPF! Não é possível incluir o registro!");
                }
            }

            // Comparing two nullable dates is false when either is null, so a missing start or end
            // date passes this check.
            if (model.DtaAusenteInicial > model.DtaAusenteFinal)
            {
                throw new BeltaroException("Data Inicial maior que a Data Final");
            }

            //Atualiza na fabica do SOB o bloqueio de agendamento do vendedor
            if (marca == "VW" && revenda.TipoMarca == "A" && new VwbParametroModulo().UtilizaSob(model.Empresa, model.Revenda))
            {
                // Only a future absence start for a vendedor already stored is reported. A start
                // date now or earlier, or a vendedor not yet stored, skips the service.
                if (model.DtaAusenteInicial > DateTime.Now && ExisteRegistro(model.Empresa, model.Revenda, model.Vendedor))
                {
                    string sqlAntigo = GetSelectString() + $" where EMPRESA = {model.Empresa} and REVENDA = {model.Revenda} and VENDEDOR = {model.Vendedor}";
                    // The stored row is read through Conexao.GetInstance() rather than DbContext.
                    FatMntVendedorModel vendAntigo = Conexao.GetInstance().Obter<FatMntVendedorModel>(sqlAntigo);

                    // The service is called only when at least one of the two absence dates
                    // differs from the stored values.
                    if (vendAntigo != null && (
                        model.DtaAusenteInicial != vendAntigo.DtaAusenteInicial || model.DtaAusenteFinal != vendAntigo.DtaAusenteFinal))
                    {

                        VendedorVwbParametroRequest vendedorVw = GetVendedorVwb(model.Empresa, model.Revenda, model.Vendedor);
                        // The site user's NOME becomes usuarioCriacao. If that user row is
                        // missing, nothing is sent and no error is raised.
                        DataSet ds = UsuariosModulo.BuscaColunaUsuario(UsuarioSite, "NOME");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            string msgErro = null;
                            string retornoSOB = "";
                            // A vendedor without a CPF is only logged. msgErro stays null, so the
                            // save goes on without reporting the absence.
                            if (model.Cpf == null)
                            {
                                GravaLogSob("BloqueiaAgendamento -  Bloqueio do vendedor: " + $@"{model.Vendedor}" + " não será enviado para o SOB. Motivo: CPF do consultor não cadastrado.", model.Empresa, model.Revenda);
                                msgErro = null;
                            }
                            else
                            {
                                vendedorVw.NumeroDn = string.Format("{0:0000}", vendedorVw.NumeroDn);
                                // Both payloads are assembled as text: the headers carry the
                                // VWB_PARAMETRO credentials and DN, and the body carries CPF, DN,
                                // the absence period and the creating user. Dates use the
                                // day/month/year pattern.
                                string headers = "{\"consumerSecret\":\"" + vendedorVw.ConsumerSecret + "\",\"consumerKey\":\"" + vendedorVw.ConsumerKey +
                                    "\",\"senha\":\"" + vendedorVw.PassSob + "\",\"usuario\":\"" + vendedorVw.UsernameSob +
                                    "\",\"dN\":\"" + vendedorVw.NumeroDn + "\",\"buscaNovos\":\"false\"}";
                                string json = "{\"CpfConsultor\":\"" + model.Cpf +
                                    "\",\"dN\":\"" + vendedorVw.NumeroDn +
                                    "\",\"dataBloqueioFim\":\"" + model.DtaAusenteFinal.Value.ToString("dd/MM/yyyy HH:mm:ss") +
                                    "\",\"dataBloqueioInicio\":\"" + model.DtaAusenteInicial.Value.ToString("dd/MM/yyyy HH:mm:ss") +
                                    "\",\"dtCriacao\":\"" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") +
                                    "\",\"status\":\"1\",\"usuarioCriacao\":\"" + ds.Tables[0].Rows[0]["NOME"].ToString() +
                                    "\"}";
                                try
                                {
                                    IBeltaroSOBVWService.BeltaroSOBVWClient svc = new IBeltaroSOBVWService.BeltaroSOBVWClient();
                                    // .Result waits synchronously for the asynchronous service
                                    // call to finish.
                                    retornoSOB = svc.BloquearAgendamentoAsync(json, headers).Result.@return;
                                    // Any answer containing "SUCCESS", in any letter case, counts
                                    // as success. Any other answer must be JSON with StatusMessage
                                    // and Message, which become the error text.
                                    if (retornoSOB.ToUpper().Contains("SUCCESS"))
                                    {
                                        msgErro = null;
                                    }
                                    else
                                    {
                                        JObject jObject = JObject.Parse(retornoSOB);
                                        msgErro = jObject.SelectToken("StatusMessage").ToString() + " - " + jObject.SelectToken("Message").ToString();

                                        GravaLogSob("BloqueiaAgendamento - " + retornoSOB, model.Empresa, model.Revenda);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // String concatenation treats a null msgErro as empty. msgErro
                                    // is therefore always non-null after this line, and the save
                                    // is blocked below.
                                    msgErro = msgErro + " - Exception: " + e.ToString();
                                    GravaLogSob("BloqueiaAgendamento - Exception: " + e.ToString(), model.Empresa, model.Revenda);
                                }
                            }
                            if (msgErro != null)
                            {
                                // Throwing here stops the caller before its write, as in
                                // PostFatMntVendedor, so the new absence isn't saved unless the
                                // service accepted it.
                                throw new BeltaroException("Registro não enviado para o SOB da VW! Não será efetivada a mudança de registro de ausência no DMS. Motivo: " + msgErro);
                            }
                        }
                    }
                }
            }
        }

        public void VerificaVendedor(int Empresa, int Revenda, int Usuario)
        {
            var sql = @"select DEPARTAMENTO 
                        from FAT_VENDEDOR 
                        where EMPRESA = :Empresa
                          and REVENDA = :Revenda
                          and USUARIO = :Usuario";

            // Same rule as the bool overload, but the department is read as a string and error
            // 2031 is always thrown on a missing row or empty department.
            string departamento = DbContext.Obter<string>(sql, new {Empresa, Revenda, Usuario});


            if (string.IsNullOrEmpty(departamento))
                throw new BeltaroException(
                    string.Format(
                        "[Erro 2031] Usuário [{0}] não está cadastrado como Vendedor na empresa [{1}] e revenda [{2}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.",
                        Usuario, Empresa, Revenda));
        }

        public VendedorVwbParametroRequest GetVendedorVwb(int empresa, int revenda, int vendedor)
        {
            // Combines the vendedor's CPF with the revenda's VWB_PARAMETRO credentials in one
            // object, which VerificaVendedor uses to build the SOB request.
            var sql = @"select 
                                         FV.CPF as Cpf,
                                        VP.NUMERO_DN as NumeroDn, 
                                        VP.USERNAME_SOB as UsernameSob,
                                        VP.PASS_SOB as PassSob,
                                        VP.CONSUMER_KEY as ConsumerKey, 
                                       VP.CONSUMER_SECRET as ConsumerSecret
                                  from FAT_VENDEDOR FV
                                  inner join VWB_PARAMETRO VP on (VP.EMPRESA = FV.EMPRESA
                                                              and VP.REVENDA = FV.REVENDA )
                                  where FV.EMPRESA = :empresa
                                    and FV.REVENDA = :revenda
                                    and FV.VENDEDOR = :vendedor";
            return DbContext.Obter<VendedorVwbParametroRequest>(sql, new {empresa, revenda, vendedor});
        }


        public static SelRegistro SelRegistroVendedor(FatVendedorModulo pFiltro, int indiceCase = 0,
            bool multiplaEscolha = false)
        {
            // Copies the module's four filter properties into a SelRegistroVendedorModel and
            // forwards to the overload that does the work.
            return SelRegistroVendedor(new SelRegistroVendedorModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Selecionados = pFiltro.Selecionados,
                Usuario = pFiltro.Usuario
            }, indiceCase, multiplaEscolha);
        }

        public static SelRegistro SelRegistroVendedor(SelRegistroVendedorModel pFiltro, int indiceCase = 0, bool MutiplaEscolha = false)
        {
            var validaRetorno = new SelRegistro();
            // A static method can't reach the funcoes field, so a new FuncoesGerais is created for
            // the permission checks.
            var func = new FuncoesGerais();

            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;

            // indiceCase picks one of ten layouts, 0 to 9. Any other value leaves the command text
            // unset when execute() runs.
            switch (indiceCase)
            {
                // Case 0 shows the name first and the code second, with both in the key.
                case 0:
                    //Configurações para o popup.
                    validaRetorno.fCampoChave = "Vendedor;cód.";
                    validaRetorno.Colunas = new string[] { "Vendedor", "cód." };
                    validaRetorno.fCommandText =
                        $@"SELECT NOME, VENDEDOR FROM FAT_VENDEDOR
                                                  WHERE EMPRESA = {pFiltro.Empresa} AND REVENDA = {pFiltro.Revenda} ";
                    // Without permission 394, the list is narrowed to the caller's own vendedor
                    // rows.
                    if(!func.PermissaoFuncao(pFiltro.Usuario,394))
                    {
                        validaRetorno.fCommandText = $@"SELECT NOME, VENDEDOR FROM FAT_VENDEDOR
                                                  WHERE EMPRESA = {pFiltro.Empresa} AND REVENDA = {pFiltro.Revenda} and USUARIO = {pFiltro.Usuario}";
                    }
                    break;
                // Case 1 lists all vendedores, active or not, ordered by code, with the name as
                // description.
                case 1:
                    //Configurações para o popup.
                    validaRetorno.fCampoChave = "Vendedor";
                    validaRetorno.Colunas = new string[] { "Vendedor", "Nome" };
                    validaRetorno.fCommandText =
                        $"select Vendedor, Nome from FAT_VENDEDOR where EMPRESA = {pFiltro.Empresa} and REVENDA = {pFiltro.Revenda} order by Vendedor";
                    validaRetorno.fCampoDescricao = "Nome";
                    break;
                // Case 2 joins the user table to show logins and applies the same 394 narrowing.
                case 2:
                    //Configurações para o popup.
                    validaRetorno.fCampoChave = "Vend.";
                    validaRetorno.Colunas = new string[] {"Usu.", "Nome Usuário", "Vend.", "Nome Vendedor"};
                    validaRetorno.fCommandText =
                        $@"SELECT USU.USUARIO, USU.LOGIN, FVE.VENDEDOR, FVE.NOME 
                                       FROM GER_USUARIO USU, FAT_VENDEDOR FVE         
                                       WHERE USU.USUARIO = FVE.USUARIO 
                                         AND FVE.EMPRESA = {pFiltro.Empresa}
                                         AND FVE.REVENDA = {pFiltro.Revenda} ";
                     if(!new FuncoesGerais().PermissaoFuncao(pFiltro.Usuario,394))
                    {
                        validaRetorno.fCommandText += $@" and USU.USUARIO = {pFiltro.Usuario} ";
                    }
                    
                    // ORDER BY must be appended last, after the optional user filter.
                    validaRetorno.fCommandText += " ORDER BY USU.LOGIN";
                    break;
                // In case 3, "<> 'N'" is unknown for NULL in SQL, so rows with a NULL ATIVO on
                // either the vendedor or the user are excluded. Case 4 admits NULL explicitly.
                case 3:
                    validaRetorno.fCampoChave = "Vendedor";
                    validaRetorno.fCampoDescricao = "Nome";
                    validaRetorno.Colunas = new string[] { "Vendedor", "Nome", "Usuario", "Login" };
                    validaRetorno.fCommandText =
                        $@"SELECT FVE.VENDEDOR, FVE.NOME, USU.USUARIO, USU.LOGIN 
                                                  FROM GER_USUARIO USU, FAT_VENDEDOR FVE         
                                                  WHERE USU.USUARIO = FVE.USUARIO 
                                                  and FVE.ATIVO <> 'N'
                                                  and USU.ATIVO <> 'N'
                                                  AND FVE.EMPRESA = {pFiltro.Empresa}
                                                  AND FVE.REVENDA = {pFiltro.Revenda}
                                                  ORDER BY USU.LOGIN";
                    break;
                case 4:
                    //Configurações para o popup.
                    validaRetorno.fCampoChave = "Vend.";
                    validaRetorno.Colunas = new string[] {"Usu.", "Nome Usuário", "Vend.", "Nome Vendedor"};
                    validaRetorno.fCommandText =
                        $@"SELECT USU.USUARIO, USU.LOGIN, FVE.VENDEDOR, FVE.NOME 
                                     FROM GER_USUARIO USU, FAT_VENDEDOR FVE         
                                     WHERE USU.USUARIO = FVE.USUARIO 
                                       AND FVE.EMPRESA = {pFiltro.Empresa}
                                       AND FVE.REVENDA = {pFiltro.Revenda}
                                       and (FVE.ATIVO = 'S' or FVE.ATIVO is null)
                                     ORDER BY USU.LOGIN ";
                    validaRetorno.fCampoDescricao = "Nome Vendedor";
                    break;
                // Case 5 uses DISTINCT, requires ATIVO exactly 'S' and has no ORDER BY.
                case 5:
                     //Configurações para o popup.
                    validaRetorno.fCampoChave = "Cód.";
                    validaRetorno.Colunas = new string[] { "Cód.", "Nome do Vendedor" };
                    validaRetorno.fCommandText =
                        $@"select distinct VENDEDOR, NOME  from FAT_VENDEDOR  
                                                 where EMPRESA = {pFiltro.Empresa}
                                                   and REVENDA = {pFiltro.Revenda}
                                                   and ATIVO = 'S' "; 
                    validaRetorno.fCampoDescricao = "Nome Vendedor";

                    break;
                case 6:
                    validaRetorno.fCampoChave = "Vendedor";
                    validaRetorno.fCampoDescricao = "Nome";
                    validaRetorno.Colunas = new string[] { "Vendedor", "Nome" };
                    validaRetorno.fCommandText = $@"select V.VENDEDOR, V.NOME from FAT_VENDEDOR V
                                                  WHERE V.EMPRESA = {pFiltro.Empresa}
                                                  AND V.REVENDA = {pFiltro.Revenda}
                                                  AND (V.ATIVO = 'S' or V.ATIVO is null)
                                                    order by V.NOME";
                    break;

                case 7:
                    validaRetorno.fCampoChave = "Vendedor";
                    validaRetorno.fCampoDescricao = "Nome";
                    validaRetorno.Colunas = new string[] { "Vendedor", "Nome" };
                    validaRetorno.fCommandText = $@"Select VENDEDOR, NOME from FAT_VENDEDOR
                                            where EMPRESA = {pFiltro.Empresa}
                                              and REVENDA = {pFiltro.Revenda}
                                              and ((ATIVO = 'S') or (ATIVO is null)) 
                                         order by VENDEDOR ";
                    break;

                // Case 8 requires a department identified 'V' and a GER_USUARIO_REVENDA link for
                // the same revenda. The vendedor's own ATIVO isn't checked, only the user's.
                case 8:
                    validaRetorno.fCampoChave = "Vendedor";
                    validaRetorno.fCampoDescricao = "Nome";
                    validaRetorno.Colunas = new string[] { "Vendedor", "Nome", "Usuario", "Login" };
                    validaRetorno.fCommandText =
                        $@"SELECT FVE.VENDEDOR, FVE.NOME, USU.USUARIO, USU.LOGIN 
                                                  FROM GER_USUARIO USU, FAT_VENDEDOR FVE,
	                                              GER_DEPARTAMENTO GDE,
	                                              GER_USUARIO_REVENDA GUR
                                                  WHERE USU.USUARIO = FVE.USUARIO 
	                                                and (USU.ATIVO is null
		                                                or USU.ATIVO = 'S')
                                                    and GDE.EMPRESA = FVE.EMPRESA
	                                                    and GDE.REVENDA = FVE.REVENDA
	                                                and GDE.DEPARTAMENTO = FVE.DEPARTAMENTO
	                                                and GDE.IDENTIFICACAO = 'V'
	                                                and GUR.EMPRESA = FVE.EMPRESA
	                                                and GUR.REVENDA = FVE.REVENDA
	                                                and GUR.USUARIO = FVE.USUARIO
                                                  AND FVE.EMPRESA = {pFiltro.Empresa}
                                                  AND FVE.REVENDA = {pFiltro.Revenda}
                                                  ORDER BY USU.LOGIN";
                    break;
                // Case 9 has no empresa or revenda filter. It lists vendedores of every revenda
                // with department names, keyed by all four codes.
                case 9:
                    validaRetorno.fCampoChave = "Empresa;Revenda;Vendedor;Departamento";
                    validaRetorno.fCampoDescricao = "Nome";
                    validaRetorno.Colunas = new string[] { "Empresa", "Revenda", "Vendedor", "Nome", "Departamento", "Nome Departamento" };
                    validaRetorno.fCommandText = $@"select FVE.EMPRESA , FVE.REVENDA , FVE.VENDEDOR, FVE.NOME, FVE.DEPARTAMENTO, GDE.NOME NomeDepartamento
                                          from FAT_VENDEDOR FVE, GER_DEPARTAMENTO GDE
                                           where GDE.EMPRESA = FVE.EMPRESA
                                             and GDE.REVENDA = FVE.REVENDA
                                             and GDE.DEPARTAMENTO = FVE.DEPARTAMENTO
                                            order by FVE.NOME" ;
                    break;
            }

            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = MutiplaEscolha;
            validaRetorno.fSelecionados = pFiltro.Selecionados;
            // execute() runs the configured query, so every setting above must be in place before
            // this call.
            validaRetorno.execute();
            return validaRetorno;
        }

        /// <summary>
        /// Seleciona os vendedores da revenda, marcando como selecionados os já agregados ao contato
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="mutiplaEscolha"></param>
        /// <returns></returns>
        public static SelRegistro SelRegistroVendedorJaAgregado(SelRegistroVendedorJaAgregadoModel pFiltro, bool mutiplaEscolha = false, IOfiVendedorAgregadoModulo ofiVendedorAgregadoModulo = null)
        {
            var validaRetorno = new SelRegistro();
            // The module argument is dereferenced, so callers must supply it despite its null
            // default.
            var agregados = ofiVendedorAgregadoModulo.ObterVendedoresAgregadosOs(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);
            // Codes already linked to the contact are joined with commas and become the
            // preselection. A null list gives "".
            var selecionados = agregados == null ? "" : string.Join(',', agregados.Select(vendedor => vendedor.Codigo));

            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;
            //Configurações para o popup.
            validaRetorno.fCampoChave = "Vendedor";
            validaRetorno.fCampoDescricao = "Nome";
            validaRetorno.Colunas = new string[] { "Vendedor", "Nome" };
            validaRetorno.fCommandText = $@"select Vendedor, Nome 
                                           from FAT_VENDEDOR 
                                          where EMPRESA = :Empresa
                                            and REVENDA = :Revenda
                                          order by Vendedor";

            // The SQL uses :Empresa and :Revenda placeholders, bound from this object when the
            // popup executes.
            validaRetorno.Parameters = new { pFiltro.Empresa, pFiltro.Revenda };
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = mutiplaEscolha;
            validaRetorno.fSelecionados = selecionados;
            validaRetorno.execute();

            return validaRetorno;
        }

        public void UpdateTimeVendaVendedor(RequestTimeVendaVendedor model)
        {
            // Collects vendedores that already belong to a different team, for the confirmation
            // question.
            string selecionados = "";

            if (string.IsNullOrEmpty(model.Vendedores))
                throw new BeltaroException("Nenhum vendedor selecionado!");

            // Each entry is "code.name", and only the text up to the next '.' is kept as the name.
            foreach (var value in model.Vendedores.Split(","))
            {
                int codVendedor = value.Split(".", StringSplitOptions.None)[0].ToInt();
                string nomeVendedor = value.Split(".", StringSplitOptions.None)[1];

                string sql = "Select TIME_VENDA from FAT_VENDEDOR WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND VENDEDOR = :codVendedor ";
                var timeVenda = DbContext.ExecuteScalar<int?>(sql, new {model.Empresa, model.Revenda, codVendedor});

                // A vendedor already on the target team is skipped.
                if (timeVenda == model.TimeVenda)
                    continue;

                // Vendedores without a team are assigned at once. Vendedores on another team are
                // reassigned only after the caller has confirmed with "S".
                if (!timeVenda.HasValue || model.PerguntaIgnorarTime == "S")
                {
                    sql = @"update FAT_VENDEDOR set TIME_VENDA = :TimeVenda
                                               where EMPRESA  = :Empresa
                                                 and REVENDA  = :Revenda
                                                 and VENDEDOR = :codVendedor ";

                    DbContext.Execute(sql, new {model.Empresa, model.Revenda, model.TimeVenda, codVendedor });
                }
                else
                {
                    selecionados += $"\r\nVendedor: {codVendedor}, Nome: {nomeVendedor}, Time de Venda: {timeVenda}";
                }
            }

            // Two-round flow. The first call, with no answer, assigns free vendedores and raises a
            // yes/no question about the others; a second call with "S" overwrites their teams. For
            // example, with target team 5, A free and B on team 3, the first call sets A and asks
            // about B. Any other answer, such as "N", leaves B unchanged without an error.
            if (!string.IsNullOrEmpty(selecionados) && string.IsNullOrEmpty(model.PerguntaIgnorarTime))
            {
                var msg = "\r\nOs seguintes vendedores já possuem time de venda:" + selecionados +
                    "\r\nDeseja alterar o time de venda?";
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "",
                    ConfiguracoesComunsDeDialogo.PerguntaSimNao(msg));
            }
        }

        public void DeleteTimeVendaVendedor(int empresa, int revenda, int codVendedor)
        {
            // Clears only the team and keeps the vendedor row.
            var sql = @"Update FAT_VENDEDOR set TIME_VENDA = null
                                          where EMPRESA  = :empresa
                                          and REVENDA  = :revenda
                                         and VENDEDOR = :codVendedor";

            DbContext.Execute(sql, new { empresa, revenda, codVendedor });
        }

        public SelRegistro SelRegistroVendedorFAA(FatVendedorModulo pFiltro, bool MutiplaEscolha = false)
        {
            var validaRetorno = new SelRegistro();

            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;
            //Configurações para o popup.
            validaRetorno.fCampoChave = "Código";
            validaRetorno.Colunas = new string[] { "Código", "Vendedor" };
            // Active (or NULL ATIVO) vendedores of departments identified 'V', ordered by code.
            validaRetorno.fCommandText = $@"
                                  SELECT VEN.VENDEDOR, VEN.NOME 
                                      from FAT_VENDEDOR VEN,
                                           GER_DEPARTAMENTO DEP 
                                     where DEP.EMPRESA       = VEN.EMPRESA
                                       and DEP.REVENDA       = VEN.REVENDA
                                       and DEP.DEPARTAMENTO  = VEN.DEPARTAMENTO
                                       and DEP.IDENTIFICACAO = 'V'
                                       and (VEN.ATIVO = 'S'       
                                        or  VEN.ATIVO is NULL) 
                                       and VEN.EMPRESA =  {pFiltro.Empresa}
                                       and VEN.REVENDA =  {pFiltro.Revenda}
                                  order by VEN.VENDEDOR 
                ";
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = MutiplaEscolha;
            validaRetorno.fSelecionados = pFiltro.Selecionados;
            validaRetorno.execute();

            return validaRetorno;
        }

        /// <summary>
        /// Seleciona o registro de vendedor da lista
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="identificacao"></param>
        /// <returns></returns>
        public SelRegistro SelRegistroVendedor(VendedorSelRegistro pFiltro, string identificacao = "'O'")
        {
            var validaRetorno = new SelRegistro();

            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;
            //Configurações para o popup.
            validaRetorno.fCampoChave = "Código";
            validaRetorno.Colunas = new string[] { "Código", "Vendedor" };
            // identificacao is written into the IN list as given, so it must already be quoted, as
            // in the default "'O'" or "'O','V'". The key column is the user code, not the vendedor
            // code.
            validaRetorno.fCommandText = $@"SELECT FV.USUARIO,
                                         FV.NOME 
                                    from FAT_VENDEDOR FV
                                         INNER JOIN GER_DEPARTAMENTO DEP ON (DEP.EMPRESA = FV.EMPRESA
                                                                         AND DEP.REVENDA = FV.REVENDA
                                                                         AND DEP.DEPARTAMENTO = FV.DEPARTAMENTO)
                                   where DEP.IDENTIFICACAO in ({identificacao})
                                     and COALESCE(FV.ATIVO, 'S') = 'S'
                                     and FV.EMPRESA =  {pFiltro.Empresa}
                                     and FV.REVENDA =  {pFiltro.Revenda}
                                 order by FV.NOME ";
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = pFiltro.MultiplaEscolha;
            validaRetorno.fCampoDescricao = "Vendedor";
            validaRetorno.fSelecionados = pFiltro.Selecionados;
            validaRetorno.execute();

            return validaRetorno;
        }

        public int BuscaVendedorPorUsuario(int empresa, int revenda, int usuario, out int departamento)
        {
            // Both outputs default to 0 when the user has no vendedor row.
            var vendedor = 0;
            departamento = 0;

            var sql = @"SELECT VENDEDOR, DEPARTAMENTO
                     FROM FAT_VENDEDOR 
                    WHERE EMPRESA = :empresa
                      AND REVENDA = :revenda
                      AND USUARIO = :usuario ";
            // The result is read as a single row keyed by column name, and both values are
            // converted with ToInt.
            var retorno = DbContext.ToDictionary(sql, new { empresa, revenda, usuario });
            if (retorno != null)
            {
                vendedor = retorno["VENDEDOR"].ToString().ToInt();
                departamento = retorno["DEPARTAMENTO"].ToString().ToInt();
            }

            return vendedor;
        }

        public SelRegistro SelRegistroVendedor(int empresa, int revenda)
        {
            var retorno = new SelRegistro();

            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Vendedor";
            retorno.fCampoDescricao = "Nome";
            // TIPO shows 'E' for external vendedores and the department identification otherwise.
            // Only departments identified 'B' or 'T' qualify. Multiple choice is on and nothing
            // starts selected.
            retorno.fCommandText = $@"SELECT
	                                FV.VENDEDOR,
	                                FV.NOME,
	                                (CASE
		                                WHEN FV.EXTERNO = 'S' THEN 'E'
		                                ELSE GD.IDENTIFICACAO
	                                END) TIPO
                                FROM
	                                FAT_VENDEDOR FV
                                INNER JOIN GER_DEPARTAMENTO GD ON
	                                (GD.EMPRESA = FV.EMPRESA
	                                AND GD.REVENDA = FV.REVENDA
	                                AND GD.DEPARTAMENTO = FV.DEPARTAMENTO)
                                WHERE
	                                FV.EMPRESA = {empresa}
	                                AND FV.REVENDA = {revenda}
	                                AND (GD.IDENTIFICACAO IN ('B', 'T'))
                                ORDER BY
	                                FV.VENDEDOR";

            retorno.Colunas = new string[] { "Vendedor", "Nome", "Tipo" };
            retorno.fIndice = 0;
            retorno.fCaption = "Seleção de Vendedores";
            retorno.fMultiplaEscolha = true;
            retorno.fSelecionados = "";

            retorno.execute();
            return retorno;
        }

        public SelRegistro SelRegistroVendedorCampanha(int empresa, int revenda, string departamento)
        {
            // departamento is a comma list passed through ListaNumerica; an empty value means
            // every department.
            var filtroDepartamento = string.IsNullOrEmpty(departamento) ? "" : $" and GD.DEPARTAMENTO in ({ListaNumerica(departamento)})";

            var retorno = new SelRegistro();

            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Vendedor";
            retorno.fCampoDescricao = "Nome";
            // Only active (or NULL) vendedores with FUNCAO 'V' in 'B' or 'T' departments, with no
            // ORDER BY.
            retorno.fCommandText = $@"SELECT
	                                FV.VENDEDOR,
	                                FV.NOME
                                FROM
	                                FAT_VENDEDOR FV
                                INNER JOIN GER_DEPARTAMENTO GD ON
	                                (GD.EMPRESA = FV.EMPRESA
	                                AND GD.REVENDA = FV.REVENDA
	                                AND GD.DEPARTAMENTO = FV.DEPARTAMENTO)
                                WHERE
	                                FV.EMPRESA = {empresa}
	                                AND FV.REVENDA = {revenda}
                                    AND (FV.ATIVO = 'S' OR FV.ATIVO IS NULL)
                                    and FV.FUNCAO = 'V'
	                                AND (GD.IDENTIFICACAO IN ('B', 'T'))
                                    {filtroDepartamento}";

            retorno.Colunas = new string[] { "Vendedor", "Nome" };
            retorno.fIndice = 0;
            retorno.fCaption = "Seleção de Vendedores";
            retorno.fMultiplaEscolha = false;
            retorno.fSelecionados = "";

            retorno.execute();
            return retorno;
        }

        public FatClienteModel ObterUsuarioENroContatosPorVendedor(int empresa, int revenda, int vendedor)
        {
            var sql = "select USUARIO Usuario, NRO_CONTATOS NroContatos from FAT_VENDEDOR where EMPRESA = :empresa AND REVENDA = :revenda AND VENDEDOR = :vendedor";
            return DbContext.Obter<FatClienteModel>(sql, new {empresa, revenda, vendedor});
        }

        public bool EhPromotorVendas(int empresa, int revenda, int vendedor)
        {
            var sql = "select PROMOTOR_VENDAS from FAT_VENDEDOR where EMPRESA = :empresa AND REVENDA = :revenda AND VENDEDOR = :vendedor";
            // A missing row or a NULL flag counts as 'N', so the answer is true only for a stored
            // 'S'.
            return DbContext.ObterScalar<char?>(sql, new { empresa, revenda, vendedor }).GetValueOrDefault('N') == 'S';
        }

        public List<WMSDoca> SelecionaDoca(int empresa, int revenda)
        {
            // GROUP BY returns each dock once, and vendedores without a dock are ignored.
            var sql = $@"SELECT DOCA_DESTINO_WMS as DocaDestinoWms from FAT_VENDEDOR
		                                                          where EMPRESA = {empresa}
			                                                        AND REVENDA = {revenda}
			                                                        AND DOCA_DESTINO_WMS is not null
			                                                        group by DOCA_DESTINO_WMS";
            return DbContext.ObterLista<WMSDoca>(sql);
        }

        public SelRegistro SelRegistroVendedorDepartamento(SelRegistroVendedorDepartamentoRequest pFiltro, bool MutiplaEscolha = false)
        {
            var validaRetorno = new SelRegistro();

            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;
            //Configurações para o popup.
            validaRetorno.fCampoChave = "Vendedor";
            validaRetorno.Colunas = new string[] { "Vendedor", "Nome" };
            // ATIVO must equal '' or 'S'. NULL matches neither comparison, and on Oracle an
            // empty-string literal is itself NULL.
            validaRetorno.fCommandText =
                $@"select Vendedor, Nome from FAT_VENDEDOR where EMPRESA = {pFiltro.Empresa} and REVENDA = {pFiltro.Revenda} AND (ATIVO = '' OR ATIVO = 'S') ";

            // At most one department can be given, as a nullable code.
            if (pFiltro.Departamento.HasValue)
            {
                validaRetorno.fCommandText += $@" AND DEPARTAMENTO = {pFiltro.Departamento} ";
            }
            validaRetorno.fCommandText += " order by Vendedor ";
            validaRetorno.fCampoDescricao = "Nome";

            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = MutiplaEscolha;
            validaRetorno.fSelecionados = pFiltro.Selecionados;

            validaRetorno.execute();

            return validaRetorno;
        }

        /// <summary>
        /// Seleciona o registro de  vendedor da lista
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="pMutiplaEscolha"></param>
        /// <returns></returns>
        public SelRegistro SelRegistroVendedorFiltro(SelRegistroVendedorFiltroRequest pFiltro, bool pMutiplaEscolha = false)
        {
            var validaRetorno = new SelRegistro();

            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;
            //Configurações para o popup.
            validaRetorno.fCampoChave = "Vendedor";
            validaRetorno.Colunas = new string[] { "Vendedor", "Nome" };
            validaRetorno.fCommandText =
                $@"SELECT Vendedor, 
                                         Nome 
                                    FROM FAT_VENDEDOR 
                                   WHERE EMPRESA = {pFiltro.Empresa} 
                                     AND REVENDA = {pFiltro.Revenda} ";
            if (pFiltro.Departamento.HasValue)
            {
                validaRetorno.fCommandText += $@" AND DEPARTAMENTO = {pFiltro.Departamento} ";
            }

            // Situacao 'A' keeps active rows (NULL included) and 'I' keeps only 'N'. Any other
            // value applies no status filter.
            switch (pFiltro.Situacao)
            {
                case 'A':
                    validaRetorno.fCommandText += " AND (ATIVO = 'S' OR ATIVO IS NULL)";
                    break;
                case 'I':
                    validaRetorno.fCommandText += " AND ATIVO = 'N'";
                    break;
            }
            // Without permission 394, only the caller's own rows are listed.
            if (!funcoes.PermissaoFuncao(pFiltro.Usuario, 394))
            {
                validaRetorno.fCommandText += $" AND USUARIO = {pFiltro.Usuario}";
            }
            validaRetorno.fCommandText += " order by Vendedor ";
            validaRetorno.fCampoDescricao = "Nome";

            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = pMutiplaEscolha;
            validaRetorno.fSelecionados = pFiltro.Selecionados;

            validaRetorno.execute();

            return validaRetorno;
        }

        public RetornaRamalUsuario ConsultarRamalUsuario(int empresa, int revenda, int usuario)
        {
            // Looked up by user, so the extension comes from the user's vendedor row in that
            // revenda.
            var sql = @"SELECT 
                            RAMAL as Ramal, 
                            VENDEDOR as Vendedor
                         FROM FAT_VENDEDOR
                            WHERE 
                            EMPRESA = :empresa AND 
                            REVENDA = :revenda AND 
                            USUARIO = :usuario ";
            return DbContext.Obter<RetornaRamalUsuario>(sql, new { Empresa = empresa, Revenda = revenda, Usuario = usuario });
        }

        public SelRegistro SelRegistroTimeVendaGerente(SelRegistroTimeVendaGerenteRequest pFiltro, bool multiplaEscolha = true)
        {
            var usuariosModulo = new UsuariosModulo();
            // The manager's teams come back as a list for an IN clause. An empty answer becomes
            // "-1", so the filter then keeps only TIME_VENDA -1 instead of being dropped.
            string timeVenda = usuariosModulo.BuscaTimeVenda((int)pFiltro.GerenteVendas, true);
            if (string.IsNullOrEmpty(timeVenda))
                timeVenda = "-1";

            var sql = $@" select VENDEDOR, NOME 
                    from FAT_VENDEDOR 
                    where EMPRESA = {pFiltro.Empresa}";

            // A selected revenda takes precedence over the user's own revenda.
            if (pFiltro.RevendaSelecionada != null)
                sql += $" and REVENDA = {pFiltro.RevendaSelecionada}";
            else
                sql += $" and REVENDA = {pFiltro.RevendaUsuario}";

            // Only active (or NULL) vendedores with FUNCAO 'V'.
            sql += @"  and FUNCAO = 'V'
                    and (ATIVO is null or ATIVO = 'S') ";

            // timeVenda is placed in the IN list as text.
            if (pFiltro.GerenteVendas != null && !string.IsNullOrEmpty(timeVenda))
                sql += "  and TIME_VENDA in (" + timeVenda + ")  ";

            var retorno = new SelRegistro();
            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Vendedor";
            retorno.fCampoDescricao = "Nome";
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.fCommandText = sql;
            retorno.Colunas = new string[] { "Vendedor", "Nome" };
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = multiplaEscolha;
            retorno.fSelecionados = pFiltro.Selecionados;
            retorno.execute();

            return retorno;
        }

        public List<ObterVendedoresItemResult> RetornarVendedoresCliente(int empresa, int revenda, int cliente)
        {
            // Distinct vendedores found on workshop attendances invoiced to the given client.
            var sql = @"SELECT
	                        DISTINCT FV.NOME NOME,
	                        FV.VENDEDOR VENDEDOR
                        FROM
	                        OFI_ATENDIMENTO OA
                        INNER JOIN FAT_VENDEDOR FV ON
	                        (FV.EMPRESA = OA.EMPRESA
		                        AND FV.REVENDA = OA.REVENDA
		                        AND OA.VENDEDOR = FV.VENDEDOR)
                        WHERE
	                        OA.CLIENTE_EMISSAO_NF = :cliente
	                        AND OA.EMPRESA = :empresa
	                        AND OA.REVENDA = :revenda ";
            return DbContext.ObterLista<ObterVendedoresItemResult>(sql, new { empresa, revenda, cliente });
        }

        public string ObterTimeVenda(int codigoGerente)
        {
            // Only users with STATUS 'G' count as managers. Each row returned adds to a
            // comma-joined list, which is "" when there are none.
            var sql = @"select  TIMES_VENDAS
                             from  GER_USUARIO
                            where  STATUS = 'G'
                              and  USUARIO = :codigoGerente
                              and (TIMES_VENDAS is not null or trim(TIMES_VENDAS) <> '')";

            var resultado =  DbContext.ObterLista<string>(sql, new { codigoGerente });
            return string.Join(",", resultado.ToArray());
        }


        public SelRegistro SelRegistroVendedorPorTimesVendas(FatVendedorModulo pFiltro, int? codigoGerente, bool MutiplaEscolha = false)
        {
            var validaRetorno = new SelRegistro();



            // Base filter: active (or NULL) vendedores with FUNCAO 'V' in the filter's empresa and
            // revenda.
            var sql = $@"select  VENDEDOR,
                                          NOME
                                    from  FAT_VENDEDOR
                                   where  EMPRESA = {pFiltro.Empresa}
                                     and  REVENDA = {pFiltro.Revenda}
                                     and  FUNCAO = 'V'
                                     and (ATIVO is null or ATIVO = 'S') ";


            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;
            //Configurações para o popup.
            validaRetorno.fCampoChave = "Código";
            validaRetorno.Colunas = new string[] { "Código", "Vendedor" };
            validaRetorno.fCommandText = sql;
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = MutiplaEscolha;
            validaRetorno.fSelecionados = pFiltro.Selecionados;

            // The team filter is appended to fCommandText after it was assigned, which only takes
            // effect because execute() runs after this block.
            if (codigoGerente != null)
            {
                var timeVenda = ObterTimeVenda(codigoGerente.Value);

                // A manager without teams leaves the list unfiltered by team.
                // SelRegistroTimeVendaGerente instead falls back to "-1".
                if (!string.IsNullOrEmpty(timeVenda))
                    validaRetorno.fCommandText = validaRetorno.fCommandText + " and TIME_VENDA in (" + timeVenda + ")";
            }

            validaRetorno.execute();

            return validaRetorno;
        }

        public int ObterUsuarioVendedor(int empresa, int revenda, long cpf)
        {
            // Same CPF lookup as ObterVendedor(long), but returns USUARIO and requires ATIVO
            // exactly 'S'.
            return DbContext.ObterScalar<int>($"SELECT USUARIO FROM FAT_VENDEDOR WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND CPF = {cpf} AND ATIVO = 'S'");
        }

        public DadosVendedorIniciarEntrega RetornaDadosVendedorIniciarEntrega(int empresa, int revenda, int vendedor, IDbTransaction transaction = null)
        {
            return DbContext.Obter<DadosVendedorIniciarEntrega>("SELECT USUARIO Usuario, DEPARTAMENTO Departamento, CPF Cpf from FAT_VENDEDOR where EMPRESA = :empresa and REVENDA = :revenda and VENDEDOR = :vendedor", new { empresa, revenda, vendedor }, transaction);
        }

        public void AtualizarVendedor(GestaoVendedorModel request)
        {
            // Updates only the name and contact settings. Placeholder names follow
            // GestaoVendedorModel as filled by ObterVendedores(codigoEmpresa, ...).
            var sql = $@"update FAT_VENDEDOR
                               set NOME = :Nome,
                                   RECEBE_CONTATOS = :RecebeContatos,
                                   NRO_CONTATOS = :QtdeContatos
                             where EMPRESA = :CodigoEmpresa
                               and REVENDA = :CodigoRevenda
                               and VENDEDOR = :Codigo";

            DbContext.Execute(sql, request);
        }

        public int? ObterVendedorPorUsuario(int CodigoEmpresa, int CodigoRevenda, int CodigoUsuario, bool ApenasAtivo = false, IDbTransaction Transaction = null)
        {
            try
            {
                var sSql = @"select VENDEDOR 
                                  from FAT_VENDEDOR
                                 where EMPRESA = :CodigoEmpresa
                                   and REVENDA = :CodigoRevenda
                                   and USUARIO = :CodigoUsuario ";
                // With ApenasAtivo, a NULL ATIVO still counts as active.
                if (ApenasAtivo)
                {
                    sSql += "  and (ATIVO = 'S' OR ATIVO is null) ";
                }
                return DbContext.ObterScalar<int?>(sSql, new { CodigoEmpresa, CodigoRevenda, CodigoUsuario }, Transaction);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with a prefix and the original message appended.
                throw new Exception("Falha ao obter vendedor pelo código do usuário. " + ex.Message);
            }
        }
        
        /// <summary>
        /// Seleciona o registro de vendedor da lista
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="multiplaEscolha"></param>
        /// <returns></returns>
        public static SelRegistro SelRegistroVendedorAtivo(FatVendedorAtivoSelRegistro pFiltro, bool multiplaEscolha = true)
        {
            var retorno = new SelRegistro();
            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Vendedor";
            retorno.fCommandText = $@"select VENDEDOR, NOME from FAT_VENDEDOR
                                where EMPRESA = {pFiltro.Empresa}
                                and REVENDA = {pFiltro.Revenda}
                                and (ATIVO = 'S' OR ATIVO IS NULL)";
            retorno.Colunas = new string[] { "Vendedor", "Nome" };
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = multiplaEscolha;
            retorno.fSelecionados = pFiltro.Selecionados;

            // The department list goes through ListaNumerica, and ORDER BY is appended after this
            // optional condition.
            if (!string.IsNullOrEmpty(pFiltro.DepartamentosSelecionados))
                retorno.fCommandText = retorno.fCommandText + " AND DEPARTAMENTO in ( " + ListaNumerica(pFiltro.DepartamentosSelecionados) + " )";

            retorno.fCommandText += " ORDER BY VENDEDOR";

            retorno.execute();
            return retorno;
        }

        public List<ObterUsuariosDestinoResponse> ObterUsuariosDestino(int empresa, int revenda, string selecionadosSelRegVendedor)
        {
            var sql = "";

            sql = $@"
                    SELECT 
                        USUARIO                  AS Usuario, 
                        NRO_CONTATOS             AS NroContatos
                        from FAT_VENDEDOR
                            where EMPRESA = {empresa}
                            and REVENDA = {revenda}";

            // Without a selection, every vendedor of the revenda is returned with its user and
            // contact count.
            if(!string.IsNullOrEmpty(selecionadosSelRegVendedor))
                sql = sql + " and VENDEDOR in (" + ListaNumerica(selecionadosSelRegVendedor) + ")";


            return DbContext.ObterLista<ObterUsuariosDestinoResponse>(sql);
        }

        private static string ListaNumerica(string valores)
        {
            // Turns a comma list into numbers before they are placed in SQL: entries are trimmed,
            // empty ones dropped, single quotes stripped and each parsed as a long. For example, "
            // 12 ,'40',,7" becomes "12,40,7". "abc" throws FormatException, a value beyond long's
            // range throws OverflowException, and null or "" yields "".
            return string.Join(",", (valores ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(valor => long.Parse(valor.Trim('\''), CultureInfo.InvariantCulture)));
        }

        public SelRegistro SelRegistroVendedorCliente(SelRegistroVendedorClienteRequest pFiltro, bool MutiplaEscolha = false)
        {
            var validaRetorno = new SelRegistro();

            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;
            validaRetorno.fCampoChave = "Cód.";
            validaRetorno.fCampoDescricao = "Vendedor";
            validaRetorno.Colunas = new string[] { "Emp.", "Rev.", "Cód.", "Vendedor", "Dep." };
            // No WHERE clause: every vendedor of every empresa and revenda is listed. Only "Cód."
            // is the key.
            validaRetorno.fCommandText = $@"select EMPRESA, REVENDA, VENDEDOR, NOME, DEPARTAMENTO 
                                from FAT_VENDEDOR  ";
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = MutiplaEscolha;
            validaRetorno.fSelecionados = pFiltro.Selecionados;

            validaRetorno.execute();

            return validaRetorno;

        }

        public static SelRegistro SelRegistroDepartamentoVendedor(SelRegistroDepartamentoVendedorRequest pFiltro, bool mutiplaEscolha = false)
        {
            var validaRetorno = new SelRegistro();

            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;
            validaRetorno.fCampoChave = "Cód.";
            validaRetorno.Colunas = new string[] { "Cód.", "Descrição" };
            // Active and inactive rows alike. The department filter below is optional.
            validaRetorno.fCommandText = $@"select VENDEDOR, NOME from FAT_VENDEDOR where EMPRESA = {pFiltro.Empresa} and REVENDA = {pFiltro.Revenda} ";
            if (!string.IsNullOrEmpty(pFiltro.DepartamentosSelecionados))
                validaRetorno.fCommandText = validaRetorno.fCommandText + " AND DEPARTAMENTO IN (" + ListaNumerica(pFiltro.DepartamentosSelecionados) + ")";

            // "order by" follows either a trailing space or the closing parenthesis, so no extra
            // separator is needed.
            validaRetorno.fCommandText += "order by Vendedor";
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = mutiplaEscolha;
            validaRetorno.fSelecionados = pFiltro.Selecionados;
            validaRetorno.fCampoDescricao = "Descrição";

            validaRetorno.execute();

            return validaRetorno;
        }

        public List<FatVendedor> ObterConsultores(int empresa, int revenda)
        {
            // The inner join with OFI_HORARIO_RECEPCAO drops consultores whose HORARIO_RECEPCAO
            // has no matching schedule row.
            var sql = @"Select VEN.EMPRESA Empresa, 
                                  VEN.REVENDA Revenda, 
                                  VEN.VENDEDOR Vendedor, 
                                  VEN.NOME Nome, 
                                  VEN.USUARIO Usuario
                           from FAT_VENDEDOR VEN, OFI_HORARIO_RECEPCAO HOR, GER_DEPARTAMENTO DEP
                           where VEN.EMPRESA = :empresa
                             and VEN.REVENDA = :revenda
                             and (VEN.ATIVO = 'S' or VEN.ATIVO is NULL)
                             and VEN.EMPRESA = DEP.EMPRESA
                             and VEN.REVENDA = DEP.REVENDA
                             and VEN.DEPARTAMENTO = DEP.DEPARTAMENTO
                             and DEP.IDENTIFICACAO = 'O'
                             and VEN.EMPRESA = HOR.EMPRESA
                             and VEN.REVENDA = HOR.REVENDA
                             and VEN.HORARIO_RECEPCAO = HOR.HORARIO_RECEPCAO
                           order by VEN.NOME";
            return DbContext.ObterLista<FatVendedor>(sql, new {empresa, revenda});
        }

        public int VendedorUsuario(int Empresa, int Revenda, int Usuario, DbTransaction transaction = null)
        {
            var sql = @"select vendedor from fat_vendedor 
                            where empresa = :Empresa
                              and revenda = :Revenda
                              and usuario = :Usuario ";
            var vendedor = DbContext.ExecuteScalar<int?>(sql, new { Empresa, Revenda, Usuario }, transaction);
            // 0 when the user has no vendedor row or its code is NULL.
            return vendedor.GetValueOrDefault(0);
        }

        public SelRegistro SelRegistroVendedorVeiculo(SelRegistroVendedorVeiculoRequest pFiltro, bool mutiplaEscolha = false)
        {
            var sSql = $@"select VENDEDOR,
                                           NOME
                                      from FAT_VENDEDOR
                                      where EMPRESA = {pFiltro.Empresa} ";

            // The vehicle's revenda takes precedence. Otherwise the origin revenda is used.
            if (pFiltro.RevendaVendedorVeiculo != null)
            {
                sSql += $@" AND REVENDA = {pFiltro.RevendaVendedorVeiculo} ";
            }
            else
            {
                sSql += $@" AND REVENDA = {pFiltro.RevendaOrigem} ";
            }

            sSql += " ORDER BY VENDEDOR ";

            var validaRetorno = new SelRegistro();

            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;
            validaRetorno.fCampoChave = "Vendedor";
            validaRetorno.fCampoDescricao = "Nome";
            validaRetorno.Colunas = new string[] { "Vendedor", "Nome" };
            validaRetorno.fCommandText = sSql;
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = mutiplaEscolha;
            validaRetorno.fSelecionados = pFiltro.Selecionados;

            validaRetorno.execute();

            return validaRetorno;
        }

        public FatUsuarioVendedorModel ObterUsuarioVendedor(int empresa, int revenda, int vendedor, IDbTransaction transaction = null)
        {
            // A NULL USUARIO comes back as -1.
            string sql = @"SELECT COALESCE(USUARIO,-1) Usuario, NOME Nome from FAT_VENDEDOR  
                                         WHERE EMPRESA  = :empresa 
                                         AND REVENDA  = :revenda 
                                         AND VENDEDOR = :vendedor";

            return DbContext.Obter<FatUsuarioVendedorModel>(sql, new { empresa, revenda, vendedor }, transaction); 
        }

        public ObterHoraVendedor ObterHoraVendedor(int empresa, int revenda, int vendedor, DateTime dataAtendimento, IDbTransaction transaction = null)
        {
            string sqlVendedor = @"Select HR.HORA_INICIO HoraInicio,
                           	      HR.HORA_FIM HoraFim,
                           	      HR.TEMPO_ATENDIMENTO TempoAtendimento,
                           	      HR.INTERVALO1_INI Intervalo1Ini,
                           	      HR.INTERVALO1_FIM Intervalo1Fim,
                           	      HR.INTERVALO2_INI Intervalo2Ini,
                           	      HR.INTERVALO2_FIM Intervalo2Fim,
                           	      HR.INTERVALO3_INI Intervalo3Ini,
                           	      HR.INTERVALO3_FIM Intervalo3Fim
                           from FAT_VENDEDOR VEND, OFI_HORARIO_RECEPCAO HR 
                           where VEND.EMPRESA = :empresa 
                           and VEND.Revenda = :revenda 
                           and VEND.VENDEDOR = :vendedor 
                           and HR.EMPRESA = VEND.EMPRESA 
                           and HR.REVENDA = VEND.REVENDA ";

            // Saturdays use the Saturday schedule. Every other day, Sunday included, uses the
            // regular one.
            if (dataAtendimento.DayOfWeek == DayOfWeek.Saturday)
            {
                sqlVendedor += "and HR.HORARIO_RECEPCAO = VEND.HORARIO_RECEPCAO_SABADO";
            }
            else
            {
                sqlVendedor += "and HR.HORARIO_RECEPCAO = VEND.HORARIO_RECEPCAO";
            }

            return DbContext.Obter<ObterHoraVendedor>(sqlVendedor, new { empresa, revenda, vendedor }, transaction);
        }

        public int ObterDepartamentoVendedor(int empresa, int revenda, int vendedor, DbTransaction transaction = null)
        {
            var sql = @" select DEPARTAMENTO from FAT_VENDEDOR    where EMPRESA = :empresa     and REVENDA = :revenda     and VENDEDOR = :vendedor";

            var retorno = DbContext.ObterScalar<int?>(sql, new { empresa, revenda, vendedor }, transaction);

            // -1 when there is no row or the department is NULL, the same convention as
            // ObterDepartamento.
            return retorno.GetValueOrDefault(-1);
        }

        /// <summary>
        /// Método para buscar os vendedores dependendo do departamento de acordo com a empresa e revenda atual do usuario
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        public static SelRegistro SelRegistroVendedorComDepartamento(FatVendedorSelRegistroComDepartamento pFiltro)
        {
            string sql = $@" select REVENDA, VENDEDOR, NOME from FAT_VENDEDOR 
                                         where EMPRESA = {((FatVendedorSelRegistro)pFiltro).empresa} AND REVENDA = {((FatVendedorSelRegistro)pFiltro).revenda} ";

            // The department filter is composed on REVENDA and DEPARTAMENTO by MontaSqlComposta.
            if (!string.IsNullOrEmpty(pFiltro.Departamento))
                sql = sql + " AND ( " + CNPUtils.MontaSqlComposta(new string[] { "REVENDA", "DEPARTAMENTO" }, pFiltro.Departamento) + " )";

            var validaRetorno = new SelRegistro();
            // String keys here, with a two-column key "Rev.;Código". fIndice isn't set, and the
            // selection list filters by no permission function.
            validaRetorno.fChaveTipoString = true;
            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fCampoChave = "Rev.;Código";
            validaRetorno.fCampoDescricao = "Vendedor";
            validaRetorno.fCommandText = sql;
            validaRetorno.Colunas = new string[] { "Rev.", "Código", "Vendedor" };
            validaRetorno.fMultiplaEscolha = true;
            validaRetorno.fFuncaoPermissao = 0;
            validaRetorno.fSelecionados = pFiltro.Selecionados;

            validaRetorno.execute();

            return validaRetorno;
        }

        public SelRegistro SelRegistroVendedorRevendas(SelRegistroVendedorRevendasRequest pFiltro, bool multiplaEscolha = false)
        {
            var validaRetorno = new SelRegistro();

            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;
            validaRetorno.fCampoChave = "Código";
            validaRetorno.Colunas = new string[] { "Código", "Vendedor" };
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = multiplaEscolha;
            validaRetorno.fCampoDescricao = "Vendedor";
            validaRetorno.fSelecionados = pFiltro.Selecionados;

            validaRetorno.fCommandText =
                $@"select V.VENDEDOR, V.NOME
                   from fat_vendedor v, 
                        ger_departamento d 
                  where v.empresa = {pFiltro.Empresa}
                    and v.empresa = d.empresa 
                    and v.revenda = d.revenda 
                    and v.departamento = d.departamento 
                    and d.identificacao = 'V' ";

            // Selected revendas go through ListaNumerica. With none selected, only the filter's
            // own revenda is used.
            if (!string.IsNullOrEmpty(pFiltro.RevendasSelecionadas))
                validaRetorno.fCommandText += " AND V.REVENDA IN (" + ListaNumerica(pFiltro.RevendasSelecionadas) + ") ";
            else
                validaRetorno.fCommandText += $" AND V.REVENDA = {pFiltro.Revenda} ";

            validaRetorno.fCommandText += " order by v.nome ";

            validaRetorno.execute();

            return validaRetorno;
        }

        public RetornaInformacaoPadraoVendedorModel RetornaInformacaoPadraoVendedor(int empresa, int revenda, int usuario)
        {
            var sql = @"SELECT FVE.DEPARTAMENTO Departamento, FVE.VENDEDOR Vendedor
                                                        FROM GER_USUARIO USU, FAT_VENDEDOR FVE         
                                                        WHERE USU.USUARIO = FVE.USUARIO 
                                                          AND FVE.EMPRESA = :empresa
                                                          AND FVE.REVENDA = :revenda
                                                          AND USU.USUARIO = :usuario ";

            return DbContext.Obter<RetornaInformacaoPadraoVendedorModel>(sql, new { empresa, revenda, usuario });
        }

        public SelRegistro SelRegistroVendedorAnaliseEstoqueVendas(VendedorSelRegistro pFiltro, string EmpresaRevendas)
        {
            var sql = @" SELECT DISTINCT V.VENDEDOR , V.NOME ,V.EMPRESA,V.REVENDA,U.USUARIO 
                FROM FAT_VENDEDOR V, GER_USUARIO U, GER_DEPARTAMENTO D
               WHERE V.USUARIO = U.USUARIO
                 AND V.EMPRESA = D.EMPRESA
                 AND V.REVENDA = D.REVENDA
                 AND V.DEPARTAMENTO = D.DEPARTAMENTO
                 AND D.IDENTIFICACAO = 'V' ";

            // The composite empresa/revenda condition is optional. Without it, vendedores of every
            // revenda are listed.
            if (!string.IsNullOrEmpty(EmpresaRevendas))
                sql = sql + " AND (" + CNPUtils.SQLEmpresaRevendaCNPUtils(EmpresaRevendas, "V.EMPRESA", "V.REVENDA", 2, false, false) + ") ";
            
            // Positional ORDER BY: EMPRESA, REVENDA, VENDEDOR, NOME.
            sql += " ORDER BY 3,4,1,2 ";

            var retorno = new SelRegistro();

            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Empresa;Revenda;Código";
            retorno.fCampoDescricao = "Nome";
            retorno.Colunas = new string[] { "Código", "Nome", "Empresa", "Revenda" };

            retorno.fCommandText = sql;

            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = pFiltro.MultiplaEscolha;
            retorno.fSelecionados = pFiltro.Selecionados;

            retorno.execute();

            return retorno;
        }

        public NomeVendedorAtivoModel ObterNomeVendedorAtivo(int empresa, int revenda, int vendedor, IDbTransaction transaction = null)
        {
            var sql = @"SELECT NOME Nome,
                                 CPF,
						         USUARIO Usuario,
						         ATIVO Ativo
					        FROM FAT_VENDEDOR 
					       WHERE EMPRESA = :empresa
					         AND REVENDA = :revenda
					         AND VENDEDOR = :vendedor";

            return DbContext.Obter<NomeVendedorAtivoModel>(sql, new { empresa, revenda, vendedor }, transaction);
        }

        /// <summary>
        /// Método para buscar os vendedores de uma revenda ou mais
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns>Vendedores das revendas passadas</returns>
        public SelRegistro SelRegistroVendedorRevenda(FatVendedorRevendaSelRegistro pFiltro, bool multiplaEscolha = true)
        {
            // Empresas and Revendas are converted with ToString and passed through ListaNumerica.
            // The two IN lists apply independently, so every listed empresa is paired with every
            // listed revenda.
            var sql = $@"SELECT DISTINCT fve.VENDEDOR, 
				                            fve.NOME, 
				                            fve.EMPRESA, 
				                            fve.REVENDA, 
				                            gus.USUARIO 
                            FROM FAT_VENDEDOR fve, 
	                             GER_USUARIO gus, 
	                             GER_DEPARTAMENTO gde
                            WHERE fve.USUARIO = gus.USUARIO
	                            AND fve.EMPRESA = gde.EMPRESA
	                            AND fve.REVENDA = gde.REVENDA
	                            AND fve.DEPARTAMENTO = gde.DEPARTAMENTO
	                            AND gde.IDENTIFICACAO = 'V'
                                AND fve.EMPRESA IN ( {ListaNumerica(pFiltro.Empresas?.ToString())} ) 
                                AND fve.REVENDA IN ( {ListaNumerica(pFiltro.Revendas?.ToString())} )";

            sql += " ORDER BY 3, 4, 1, 2 ";

            var retorno = new SelRegistro();

            retorno.fSeparadorCampo = ".";

            retorno.fSeparadorRegistro = ",";
            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Vendedor";
            retorno.fCampoDescricao = "Nome";
            retorno.Colunas = new string[] { "Vendedor", "Nome", "Empresa", "Revenda" };

            retorno.fCommandText = sql;

            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = multiplaEscolha;
            // Nothing starts selected, whatever the filter holds.
            retorno.fSelecionados = null;

            retorno.execute();

            return retorno;
        }

        public FatVendedor RetornaVendedorNotaFiscal(int empresa, int revenda, long nroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            // Finds the vendedor of one invoice through FAT_NOTAS_VENDEDOR, using the full invoice
            // key including CONTADOR.
            var sql = @"SELECT FNV.VENDEDOR Vendedor,
                               FV.NOME Nome
                            FROM FAT_NOTAS_VENDEDOR FNV,
                                 FAT_VENDEDOR FV
                          where FNV.EMPRESA = :empresa
                            and FNV.REVENDA = :revenda
                            and FNV.NUMERO_NOTA_FISCAL = :nroNotaFiscal
                            and FNV.SERIE_NOTA_FISCAL =  :serieNotaFiscal
                            and FNV.TIPO_TRANSACAO = :tipoTransacao
                            and FNV.CONTADOR = :contador
                            and FNV.EMPRESA = FV.EMPRESA
                            and FNV.REVENDA = FV.REVENDA
                            and FNV.VENDEDOR = FV.VENDEDOR ";

            return DbContext.Obter<FatVendedor>(sql, new {empresa, revenda, nroNotaFiscal, serieNotaFiscal, tipoTransacao, contador});
        }

        /// <summary>
        /// Método para buscar os vendedores de acordo com a empresa e revenda atual do usuario
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        public SelRegistro SelRegistroVendedor(FatVendedorSelRegistro pFiltro, bool multiplaEscolha = false)
        {
            var validaRetorno = new SelRegistro();
            validaRetorno.fCaption = "Seleção de Vendedor";
            validaRetorno.fChaveTipoString = false;
            validaRetorno.fCampoChave = "Vend.";
            // Hides vendedores flagged INATIVO_CONSULTAS 'S'. NULL counts as visible.
            validaRetorno.fCommandText =
                $@" select VENDEDOR, NOME from FAT_VENDEDOR
                                         WHERE EMPRESA = {pFiltro.empresa} AND REVENDA = {pFiltro.revenda} 
                                         AND ( coalesce(FAT_VENDEDOR.INATIVO_CONSULTAS,'N') <> 'S')
                                         ORDER BY NOME";
            validaRetorno.Colunas = new string[] { "Vend.", "Nome" };
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = multiplaEscolha;
            validaRetorno.fSelecionados = ((BuscaSelRegistro)pFiltro).Selecionados;
            validaRetorno.execute();
            return validaRetorno;

        }

        public List<FatVendedorConsultaSimplesModel> RetornaComboboxSimplesVendedor()
        {
            // No filter at all: names and codes from every empresa and revenda.
            var sql = " select NOME Nome, VENDEDOR Vendedor from FAT_VENDEDOR ";
            return DbContext.ObterLista<FatVendedorConsultaSimplesModel>(sql);
        }

        public static SelRegistro SelRegistroVendedorPorDepartamento(SelRegistroComDepartamento pFiltro, bool mutiplaEscolha)
        {
           
            var validaRetorno = new SelRegistro();

            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fChaveTipoString = false;
            validaRetorno.fCampoChave = "Código";
            validaRetorno.Colunas = new string[] { "Código", "Nome", "Usuário", "Login" };
            // The revenda and department IN conditions come from CNPUtils.AjustaInSelect, called
            // with 995 as its last argument. Vendedores hidden from consultations are left out.
            validaRetorno.fCommandText = $@"select A.VENDEDOR,
                                         A.NOME,
                                         A.USUARIO,
                                         B.LOGIN
                                    from FAT_VENDEDOR A,
                                         GER_USUARIO B
                                   where A.USUARIO = B.USUARIO
                                     and A.EMPRESA = {pFiltro.Empresa}
                                     and {CNPUtils.AjustaInSelect("A.REVENDA", pFiltro.RevendasSelecionadas, "in", 995)}
                                     and {CNPUtils.AjustaInSelect("A.DEPARTAMENTO", pFiltro.Departamento, "in", 995)}
	                                 and coalesce(A.INATIVO_CONSULTAS,'N') <> 'S'
	                            order by A.NOME";

            validaRetorno.fCampoDescricao = "Nome";

            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = mutiplaEscolha;
            validaRetorno.fSelecionados = pFiltro.Selecionados;

            validaRetorno.execute();

            return validaRetorno;
        }

        public static SelRegistro SelRegistroVendedorPorEmpresaRevenda(SelRegistroVendedorPorEmpresaRevenda pFiltro, bool mutiplaEscolha = true)
        {
            var sql = new StringBuilder();
            sql.AppendLine(" select distinct  VENDEDOR ");
            sql.AppendLine("                 ,NOME ");
            sql.AppendLine("             from FAT_VENDEDOR ");

            // With selected "empresa.revenda" pairs the filter covers all of them; otherwise only
            // the current empresa and revenda. DISTINCT merges identical code and name pairs
            // across revendas.
            if (!string.IsNullOrEmpty(pFiltro.EmpresaRevendaSelecionadas))
            {
                sql.AppendLine($" where {CNPUtils.SQLEmpresaRevendaCNPUtils(pFiltro.EmpresaRevendaSelecionadas, "EMPRESA", "REVENDA", 2, false, false)} ");
            }
            else
            {
                sql.AppendLine($" where EMPRESA = {pFiltro.Empresa} ");
                sql.AppendLine($"   and REVENDA = {pFiltro.Revenda} ");
            }

            sql.AppendLine(" order by VENDEDOR ");

            var retorno = new SelRegistro();
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Código";
            retorno.Colunas = new string[] { "Código", "Consultor" };
            retorno.fCommandText = sql.ToString();
            retorno.fCampoDescricao = "Nome";
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = mutiplaEscolha;
            retorno.fSelecionados = pFiltro.Selecionados;
            retorno.execute();

            return retorno;
        }

        public char? ObtemCenterBusFatVendedor(int empresa, int revenda, int vendedorUsuario)
        {
            // Keyed by VENDEDOR, so the argument is a vendedor code despite its name.
            return DbContext.ObterScalar<char?>(@"Select CENTERBUS 
                                                    from FAT_VENDEDOR
                                                   where EMPRESA = :empresa
                                                     and REVENDA = :revenda
                                                     and VENDEDOR = :vendedorUsuario ", new { empresa, revenda, vendedorUsuario });
        }

        public int? ObtemMesNaoValidarFatVendedor(int empresa, int revenda, int vendedorUsuario)
        {
            return DbContext.ObterScalar<int?>(@"Select MES_NAO_VALIDAR_CONTATO 
                                                    from FAT_VENDEDOR
                                                   where EMPRESA = :empresa
                                                     and REVENDA = :revenda
                                                     and VENDEDOR = :vendedorUsuario ", new { empresa, revenda, vendedorUsuario });
        }

        public FatVendedorDepartamento ObterVendedorDepartamento(ObterVendedorDepartamentoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT
	                                FV.VENDEDOR,
	                                FV.NOME,
	                                FV.DEPARTAMENTO
                                FROM
	                                FAT_VENDEDOR FV
                                WHERE
	                                FV.EMPRESA = :Empresa
	                                AND FV.REVENDA = :Revenda
                                    AND FV.USUARIO = :Usuario
                                ORDER BY
	                                FV.NOME,
	                                FV.VENDEDOR";

            // pFiltro must expose Empresa, Revenda and Usuario for the bound names.
            return DbContext.Obter<FatVendedorDepartamento>(sql, pFiltro, transaction);
        }

        public int ObterCodigoVendedorDrabetix(int empresa, int revenda, string codDdtAtendimento)
        {
            // First step: the contact with that external id gives the user it was forwarded to.
            // The method returns 0 when there is no such contact or it wasn't forwarded.
            int? codUsuarioEncaminhado = DbContext.ObterScalar<int?>(@"SELECT USUARIO_ENCAMINHADO FROM CAC_CONTATO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND ID_DDT = :codDdtAtendimento", new { empresa, revenda, codDdtAtendimento });
            if(codUsuarioEncaminhado != null)
            {
                // Second step: that user's vendedor code, looked up by USUARIO alone.
                return DbContext.ObterScalar<int>(@"SELECT VENDEDOR FROM FAT_VENDEDOR WHERE USUARIO = :codUsuarioEncaminhado", new { codUsuarioEncaminhado});
            }
            return 0;
        }

        /// <summary>
        /// Verificar se Existem Vendedores Participando Do Fluxo de Loja 
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <returns></returns>
        public bool ExisteVendedoresParticipandoFluxoLoja(int empresa, int revenda)
        {
            // Counts vendedores in the store flow whose user and own row are active and who aren't
            // hidden from consultations. NULL flags take the active or visible default.
            var sql = @"SELECT
	                                COUNT(*)
                                FROM
	                                FAT_VENDEDOR A,
	                                GER_USUARIO B
                                WHERE
	                                A.PARTICIPA_FLUXO_LOJA = 'S'
	                                AND A.USUARIO = B.USUARIO
	                                AND COALESCE(B.ATIVO, 'S') = 'S'
	                                AND COALESCE(A.ATIVO, 'S') = 'S'
	                                AND COALESCE(A.INATIVO_CONSULTAS, 'N') = 'N'
	                                AND A.EMPRESA = :Empresa
	                                AND A.REVENDA = :Revenda";

            return DbContext.ObterScalar<int?>(sql, new {Empresa = empresa, Revenda = revenda}).GetValueOrDefault(0) > 0;
        }

        public SelRegistro SelRegistroVendedoresCrmPlus(VendedorSelRegistro filtro)
        {
            var validaRetorno = new SelRegistro();
            //Configurações para o popup.
            validaRetorno.fChaveTipoString = false;
            validaRetorno.fCampoChave = "Cód.";
            validaRetorno.fCaption = "Seleção de Vendedores";
            validaRetorno.Colunas = new string[] { "Cod.", "Nome" };
            // coalesce(ATIVO, 'N') = 'S' treats NULL as inactive, unlike SelRegistroVendedorAtivo
            // and the other selectors here that admit NULL.
            validaRetorno.fCommandText = $@" select VENDEDOR, 
                                    NOME 
                               from FAT_VENDEDOR
                              where EMPRESA = {filtro.Empresa}
                                and REVENDA = {filtro.Revenda}
                                and FUNCAO = 'V'
                                and coalesce(ATIVO, 'N') = 'S'
                                    order by NOME";
            validaRetorno.fIndice = 0;
            validaRetorno.fMultiplaEscolha = filtro.MultiplaEscolha;
            validaRetorno.fSelecionados = ((BuscaSelRegistro)filtro).Selecionados;
            validaRetorno.execute();

            return validaRetorno;
        }

        
        public FatMntVendedorModel BuscaInformacoesVendedor(int empresa, int revenda, int vendedor)
        {
            // Only the key and the department are filled in the returned model.
            return DbContext.Obter<FatMntVendedorModel>(@" Select FV.EMPRESA Empresa, 
                                           FV.REVENDA Revenda, 
                                           FV.VENDEDOR Vendedor,
                                           FV.DEPARTAMENTO Departamento 
                                      from FAT_VENDEDOR FV 
                                     where FV.EMPRESA = :empresa
                                       and FV.REVENDA = :revenda
                                       and FV.VENDEDOR = :vendedor", new {empresa, revenda, vendedor});
        }

        public bool VerificaVendedorUsaLDV(int empresa, int revenda)
        {
            // The user comes from this instance's Usuario property, formatted into the text, so
            // the property must be set before calling.
            string sql = $@"SELECT USA_LDV 
                    FROM FAT_VENDEDOR
                    WHERE EMPRESA = :empresa
                    AND REVENDA = :revenda
                    AND USUARIO =" + Usuario.ToString();
            var usaLdv = DbContext.ObterScalar<char>(sql, new { empresa, revenda }) == 'S';

            return usaLdv;
        }

        public string ObterIdentificacaoDepartamentoVendedor(int empresa, int revenda, int usuario)
        {
            // Returns the department identification of the user's vendedor row, the same letters
            // compared elsewhere here ('O', 'V', 'B', 'T').
            var sql = $@"SELECT
                                    D.IDENTIFICACAO
                                FROM
                                    FAT_VENDEDOR     V,
                                    GER_DEPARTAMENTO D
                                WHERE
                                    V.EMPRESA = :Empresa
                                    AND V.REVENDA = :Revenda
                                    AND V.USUARIO = :Usuario
                                    AND D.EMPRESA = V.EMPRESA
                                    AND D.REVENDA = V.REVENDA
                                    AND D.DEPARTAMENTO = V.DEPARTAMENTO";

            var identificacao = DbContext.ObterScalar<string>(sql, new {empresa, revenda, usuario });

            return identificacao;
        }
        public T ObterCampo<T>(int empresa, int revenda, int usuario, string field, IDbTransaction transaction = null)
        {
            // field is upper-cased and written into the select list as text, so it must name a
            // FAT_VENDEDOR column. The value comes back converted to T.
            var sql = $@"   SELECT
                                        {field.ToUpper()}
                                    FROM
                                        FAT_VENDEDOR
                                    WHERE
                                        EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND USUARIO = :Usuario";
            var ret = DbContext.ObterScalar<T>(sql, new { empresa, revenda, usuario }, transaction);
            
            return ret;
        }

        public SelRegistro SelRegistroVendedorSelecaoClientes(SelRegistroVendedorSelecaoClientesRequest request)
        {
            // preds starts as an empty result so that preds.Parameter exists even when no revenda
            // condition is added.
            var preds = new SqlEmpresaRevendaResult();

            var sql = new StringBuilder();

            sql.Append($@" select   EMPRESA, REVENDA, VENDEDOR, NOME
             from     FAT_VENDEDOR 
             where    (ATIVO = 'S' or ATIVO is null) ");

            // In vehicle-sales mode, the department and revenda filters apply only when
            // DepartamentoVei is filled. Workshop mode is considered only when VendedorVei is
            // false.
            if (request.VendedorVei)
            {
                if (!string.IsNullOrEmpty(request.DepartamentoVei))
                {
                    var filtro = new FuncoesGerais();
                    sql.Append(
                        $" and {filtro.SQLChaveCompostaCNPUtilsV2(request.DepartamentoVei, "EMPRESA;REVENDA;DEPARTAMENTO", ".", ",")} ");

                    if (!string.IsNullOrEmpty(request.RevendaVendaVei))
                    {
                        // Revenda pairs become a condition plus parameters. The parameters are
                        // passed through Parameters below.
                        preds =
                            CNPUtils.GetSqlInClauseEmpresaRevenda(request.RevendaVendaVei, "EMPRESA","REVENDA");
                        sql.Append(
                            $" and ( {preds.Command} ) ");
                    }
                }
            }
            else if (request.VendedorOS && !string.IsNullOrEmpty(request.DepartamentoOS))
            {
                var filtro = new FuncoesGerais();
                sql.Append(
                    $" and {filtro.SQLChaveCompostaCNPUtilsV2(request.DepartamentoOS, "EMPRESA;REVENDA;DEPARTAMENTO", ".", ",")} ");

                if (!string.IsNullOrEmpty(request.RevendaOS))
                {
                    preds =
                        CNPUtils.GetSqlInClauseEmpresaRevenda(request.RevendaOS, "EMPRESA","REVENDA");
                    sql.Append(
                        $" and ( {preds.Command} ) ");
                }
            }
            // Rows are grouped by empresa and revenda, then by name, with the code breaking ties.
            sql.Append(" order by EMPRESA, REVENDA, NOME, VENDEDOR ");

            var validaRetorno = new SelRegistro();
            validaRetorno.fCaption = "Seleção de Vendedor";
            validaRetorno.fChaveTipoString = false;
            validaRetorno.fSeparadorCampo = ".";
            validaRetorno.fSeparadorRegistro = ",";
            validaRetorno.fCampoChave = "Emp.;Rev.;Cód.";
            validaRetorno.fCommandText = sql.ToString();
            validaRetorno.Colunas = new string[] {"Emp.", "Rev.", "Cód.", "Vendedor"};
            validaRetorno.fMultiplaEscolha = true;
            validaRetorno.fIndice = 0;
            validaRetorno.fSelecionados = request.Selecionados;
            // Parameters carries both the request and the pair parameters, so the popup's query
            // can bind from either.
            validaRetorno.Parameters = new
            {
                request,
                preds.Parameter
            };

            validaRetorno.execute();

            return validaRetorno;

        }
        public SelRegistro SelRegistroVendedorSelecaoClientes(SelRegistroVendedorCampanhaRequest filtro)
        {
            var retorno = new SelRegistro();

            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.fChaveTipoString = false;
            retorno.Colunas = new string[] { "Empresa", "Revenda", "Vendedor", "Nome" };
            retorno.fCampoChave = "Empresa;Revenda;Vendedor";
            // Campaign overload: active (or NULL) vendedores of one revenda, with bound parameters
            // and a three-part key.
            retorno.fCommandText = $@"SELECT EMPRESA, REVENDA, VENDEDOR, NOME FROM FAT_VENDEDOR
                                                   WHERE EMPRESA = :Empresa
                                                     AND REVENDA = :Revenda
                                                     AND (ATIVO = 'S' OR ATIVO IS NULL) ";

            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = filtro.MultiplaEscolha;
            retorno.fSelecionados = filtro.Selecionados;
            retorno.Parameters = new { Empresa = filtro.Empresa, Revenda = filtro.Revenda };

            retorno.execute();

            return retorno;
        }

        /// <summary>
        /// Busca o vendedor que sera associado ao novo contato
        /// </summary>
        /// <param name="model">Modelo com todas as informacoes para encontrar o vendedor de acordo com as regras de parametrizacao da marca</param>
        public int BuscaVendedorCliente(BuscaVendedorClienteModel model)
        {
            // First choice: the first vendedor in the campaign selection that is already linked to
            // this client.
            int codVendedor = BuscaVendedorPorFiltro(model);

            if (model.EncaminharContatoUsuario)
            {
                // The forwarding lookup runs only when it is enabled and either nothing was found
                // or PrioridadeEncaminhamento equals UltimoUsuario. Its answer then replaces the
                // campaign match, even when that answer is 0.
                if ((codVendedor == 0) || (model.PrioridadeEncaminhamento == model.UltimoUsuario))
                {
                    string sql = MontarSqlEncaminhamento(model);
                    codVendedor = ExecutarConsultaEncaminhamento(sql, model);
                }
            }


            // 0 means no vendedor was found.
            return codVendedor;
        }

        private string MontarSqlEncaminhamento(BuscaVendedorClienteModel model)
        {
            // Looks for the vendedor of the user originally forwarded this client's contacts.
            string sql = @"
                    Select 
                    FVE.VENDEDOR                        Vendedor, 
                    FVE.USUARIO                         Usuario, 
                    coalesce(FVE.ATIVO,'S')             Ativo
                    from CAC_CONTATO CCO, FAT_VENDEDOR FVE
                    where CCO.EMPRESA = :Empresa
                    and CCO.REVENDA = :Revenda
                    and CCO.CLIENTE = :Cliente
                    and FVE.EMPRESA = CCO.EMPRESA
                    and FVE.REVENDA = CCO.REVENDA
                    and FVE.USUARIO = CCO.USUARIO_ENCAMINHADO_ORIGINAL
                    ";

            // TipoEncaminhamento 0 limits to FUNCAO 'O' and 1 to 'V'. Any other value applies no
            // function filter.
            if (model.TipoEncaminhamento == 0)
            {
                sql += " and FVE.FUNCAO  = 'O'";
            }

            if (model.TipoEncaminhamento == 1)
            {
                sql += " and FVE.FUNCAO  = 'V'";
            }

            if (!string.IsNullOrEmpty(model.ListaDepartamentos))
            {
                // The composite department filter is built as SQL text and appended as an extra
                // condition.
                model.ListaDepartamentos = CNPUtils.MontaSqlComposta(new string[] { "FVE.EMPRESA", "FVE.REVENDA", "FVE.DEPARTAMENTO" }, model.ListaDepartamentos);
                sql += " and (" + model.ListaDepartamentos + ") ";
            }

            // Newest contact first, so the vendedor of the latest contact is the one read.
            sql += " order by CCO.CONTATO desc";

            return sql;
        }

        private int BuscaVendedorPorFiltro(BuscaVendedorClienteModel model)
        {
            // Quotes are removed, leaving "empresa.revenda.vendedor" entries joined by commas.
            // SelVendedorCampanha must not be null.
            var selecionado = model.SelVendedorCampanha.Replace("'", "");

            while (!string.IsNullOrEmpty(selecionado))
            {
                // Each pass parses only the first remaining entry.
                var texto = selecionado.Split(',')[0].Trim().Split('.');

                // Entries with fewer than three parts are skipped. Non-numeric parts throw from
                // int.Parse.
                if (texto.Length >= 3)
                {
                    int iLcEmpresa = int.Parse(texto[0].Trim());
                    int iLcRevenda = int.Parse(texto[1].Trim());
                    int iLcVendedor = int.Parse(texto[2].Trim());

                    // The first entry in list order that matches a row for this client wins. For
                    // example, "'1.2.30','1.2.31'" with only 31 linked skips 30 and returns 31.
                    var vendedor = model.DadosFatClienteVendedor.Find(x => x.Empresa == iLcEmpresa && x.Revenda == iLcRevenda && x.Vendedor == iLcVendedor && x.Cliente == model.Cliente);
                    if (vendedor != null)
                    {
                        return vendedor.Vendedor;
                    }
                }
                if (selecionado.Contains(','))
                {
                    // Drops the first entry and its comma, trimming what remains.
                    selecionado = selecionado.Substring(selecionado.IndexOf(',') + 1, selecionado.Length - 1 - selecionado.IndexOf(',')).Trim();
                }
                else
                {
                    selecionado = string.Empty;
                }
            }

            // 0 when no entry matched a linked row.
            return 0;
        }

        private int ExecutarConsultaEncaminhamento(string sql, BuscaVendedorClienteModel model)
        {
            var usuario = DbContext.Obter<ConsultaClienteUsuarioResponse>(sql, model);

            // An inactive vendedor yields 0; NULL ATIVO already reads as 'S' through the query's
            // coalesce.
            if (usuario != null && usuario.Ativo == "S")
            {
                return usuario.Vendedor;
            }

            return 0;
        }
        public string RetornaCpfConsultorPreenchido(int empresa, int revenda, long contato)
        {
            // CPF of the consultor on the contact's workshop attendance, found through
            // OFI_ATENDIMENTO.
            return DbContext.ExecuteScalar<string>(@" select FV.CPF 
                from FAT_VENDEDOR FV 
               inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = FV.EMPRESA and 
                                                OA.REVENDA = FV.REVENDA and 
                                                OA.VENDEDOR = FV.VENDEDOR)
               where OA.EMPRESA = :empresa
                 and OA.REVENDA = :revenda
                 and OA.CONTATO = :contato ", new { empresa, revenda, contato });

        }

        /// <summary>
        /// Obtém a SQL de data de contato com base no tipo do banco
        /// </summary>
        private (string, string, string) ObterSqlDataContatoComBaseNoBanco()
        {
            // Oracle uses to_date and extract; SQL Server uses cast and day/month/year. The second
            // and third parts end with a comma because they are put in front of the period in
            // GROUP BY and ORDER BY.
            if (DbContext.IsOracle())
            {
                return ("to_date(DTA_CONTATO)",
                        "extract(day from DTA_CONTATO), extract(month from DTA_CONTATO), extract(year from DTA_CONTATO),",
                        "extract(year from DTA_CONTATO), extract(month from DTA_CONTATO), extract(day from DTA_CONTATO),");
            }
            // The SQL Server forms are used whenever IsOracle() is false.
            return ("cast(DTA_CONTATO as date)",
                    "day(DTA_CONTATO), month(DTA_CONTATO), year(DTA_CONTATO),",
                    "year(DTA_CONTATO), month(DTA_CONTATO), day(DTA_CONTATO),");
        }

        /// <summary>
        /// Executa a consulta principal para obter a data de contato
        /// </summary>
        private DateTime? ExecutarConsultaPrincipal(string sqlPeriodo, string sqlExtract, string sqlExtract2, DateTime dataInicial, int usuario, int nroContatos)
        {
            DateTime? dataRetorno = null;

            // The window runs from 00:01 on dataInicial to 23:59 on the day 120 days later.
            // Parsing with the pt-BR culture reads "00:01" and "23:59" as hours and minutes.
            var dataInicial1 = dataInicial.Add(TimeSpan.Parse("00:01", new CultureInfo("pt-Br")));
            var dataInicial2 = dataInicial.Add(TimeSpan.Parse("23:59", new CultureInfo("pt-Br"))).AddDays(120);

            // Groups contacts per day and keeps days with fewer than nroContatos contacts,
            // earliest first. For example, with nroContatos 5 and days holding 5 and 3 contacts,
            // the second day qualifies. A day with no contacts forms no group and can't be found
            // here, which is why VerificarDataNoCalendario is the fallback.
            string sqlBuscaData = $@"
        select {sqlPeriodo} as Periodo, count(CONTATO) as Qtde
        from CAC_CONTATO
        where DTA_CONTATO between :dataInicial1 and :dataInicial2
        and USUARIO_ENCAMINHADO = :usuario
        group by {sqlExtract} {sqlPeriodo}
        having count(CONTATO) < :nroContatos
        order by {sqlExtract2} {sqlPeriodo}";

            var result = DbContext.Obter<RetornaPeriodoDtaContatoModel>(sqlBuscaData, new { dataInicial1, dataInicial2, usuario, nroContatos });

            if (result != null)
            {
                // Periodo is the day of the returned group.
                dataRetorno = result.Periodo;
            }

            return dataRetorno;
        }

        /// <summary>
        /// Verifica se há alguma data disponível no calendário
        /// </summary>
        private DateTime? VerificarDataNoCalendario(List<DateTime> calendario, int usuario, int nroContatos)
        {
            // Calendar dates are tried in list order, one query each. The first date with fewer
            // than nroContatos contacts that day is returned.
            foreach (var data in calendario)
            {
                var dataInicial1 = data.Add(TimeSpan.Parse("00:01", new CultureInfo("pt-Br")));
                var dataInicial2 = data.Add(TimeSpan.Parse("23:59", new CultureInfo("pt-Br")));

                string sqlVerificaPeriodo = @"
            Select count(CONTATO) as Qtde
            from CAC_CONTATO
            where DTA_CONTATO between :dataInicial1 and :dataInicial2
            and USUARIO_ENCAMINHADO = :usuario";

                var qtde = DbContext.ObterScalar<int?>(sqlVerificaPeriodo, new { dataInicial1, dataInicial2, usuario });

                // A count without a value is treated as a free day.
                if ((qtde.HasValue && qtde < nroContatos) || !qtde.HasValue)
                {
                    return data;
                }
            }

            // null when every calendar date is full or the list is empty.
            return null;
        }

        /// <summary>
        /// Busca a data de contato para um vendedor específico
        /// </summary>
        public DateTime? BuscaDataContato(int empresa, int revenda, int vendedor, DateTime dataInicial, List<DateTime> calendario)
        {
            DateTime? dataRetorno = null;

            var (sqlPeriodo, sqlExtract, sqlExtract2) = ObterSqlDataContatoComBaseNoBanco();

            (int usuario, int nroContatos) = ObterDadosVendedor(empresa, revenda, vendedor);

            // nroContatos 0 means the row is missing or the value isn't positive; the method then
            // returns null without querying.
            if (nroContatos > 0)
            {
                dataRetorno = ExecutarConsultaPrincipal(sqlPeriodo, sqlExtract, sqlExtract2, dataInicial, usuario, nroContatos);

                // The calendar is checked only when the grouped query found no day.
                if (!dataRetorno.HasValue)
                {
                    dataRetorno = VerificarDataNoCalendario(calendario, usuario, nroContatos);
                }
            }

            return dataRetorno;
        }

        /// <summary>
        /// Obtém os dados do vendedor (usuário e número de contatos)
        /// </summary>
        public (int usuario, int nroContatos) ObterDadosVendedor(int empresa, int revenda, int vendedor)
        {
            int usuario = 0, nroContatos = 0;

            string sqlVendedor = @"Select USUARIO, NRO_CONTATOS 
                                from FAT_VENDEDOR FVE
                                where EMPRESA  = :empresa 
                                   and REVENDA  = :revenda 
                                   and VENDEDOR = :vendedor";

            var dadosUsuario = DbContext.Obter<FatMntVendedorModel>(sqlVendedor, new { empresa, revenda, vendedor });

            // Both values stay 0 when the row is missing, the user code isn't positive, or the
            // contact count isn't positive.
            if (dadosUsuario != null)
            {
                if (dadosUsuario.Usuario.ToInt() > 0)
                    usuario = dadosUsuario.Usuario.ToInt();

                if (dadosUsuario.NroContatos != null && dadosUsuario.NroContatos > 0)
                    nroContatos = dadosUsuario.NroContatos.Value;
            }

            return (usuario, nroContatos);
        }

        public List<CacLigacaoHistoricoModel> ObterListaFatVendedorCentralTelefonica(int centralTelefonica, IDbTransaction transaction = null)
        {
            // One entry per vendedor that uses that telephone central.
            var sql = @" select CENTRAL_TELEFONICA from FAT_VENDEDOR where CENTRAL_TELEFONICA = :centralTelefonica ";
            return DbContext.ObterLista<CacLigacaoHistoricoModel>(sql, new { centralTelefonica }, transaction);
        }

        public void AtualizaLiberacaoFluxoLojaGerSessaoUsuario(int empresa, int revenda, int usuario, DateTime? dtaLiberacao, IDbTransaction transaction = null)
        {
            // Sets the release date and clears CONTATO_FLUXO_LOJA on every row of that user in the
            // revenda. A null dtaLiberacao clears the date as well.
            DbContext.Execute(@"update FAT_VENDEDOR 
                                   set DTA_LIBERACAO = :dtaLiberacao,
                                       CONTATO_FLUXO_LOJA = null
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and USUARIO = :usuario", new {empresa, revenda, usuario, dtaLiberacao}, transaction);
        }

        /// <summary>
        /// Retorna a data da última agenda de período de troca, para agendamentos externos
        /// </summary>
        public DateTime? DataUltimaAgendaPeriodoTroca(int empresa, int revenda, int vendedor)
        {
            // The bool passed to DataHoraPSql below tells it whether to write Oracle syntax.
            var banco = this.DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;

            // A NULL date becomes the DateTime.MinValue literal. Only external vendedores in
            // departments identified 'V' match, so any other vendedor gets no row.
            string sql = @" SELECT COALESCE(DTA_ULT_AGENDA_PERIODO_TROCA, " + CNPUtils.DataHoraPSql(DateTime.MinValue, banco == TipoBanco.Oracle) + @")
                         FROM FAT_VENDEDOR FV 
                         INNER JOIN GER_DEPARTAMENTO GP ON (GP.EMPRESA = FV.EMPRESA
                                                        AND GP.REVENDA = FV.REVENDA
                                                        AND GP.DEPARTAMENTO = FV.DEPARTAMENTO
                                                        AND GP.IDENTIFICACAO = 'V')
                         WHERE FV.EMPRESA = :empresa
                           AND FV.REVENDA = :revenda
                           AND FV.VENDEDOR = :vendedor
                           AND FV.EXTERNO = 'S' ";

            return this.DbContext.ObterScalar<DateTime?>(sql, new { empresa, revenda, vendedor });
        }

        /// <summary>
        /// Atualiza a data de geração da última agenda de período de troca, para vendedores externos
        /// </summary>
        public bool AtualizaDataUltimaAgendaPeriodoTroca(int empresa, int revenda, int vendedor)
        {
            var banco = this.DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;

            // The timestamp is the application server's current time, written as a literal into
            // the SQL.
            string sql = @" UPDATE FAT_VENDEDOR SET 
                            DTA_ULT_AGENDA_PERIODO_TROCA = " + CNPUtils.DataHoraPSql(DateTime.Now, banco == TipoBanco.Oracle) + @"                         
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND VENDEDOR = :vendedor ";

            return this.DbContext.ExecuteScalar<bool>(sql, new { empresa, revenda, vendedor });
        }

        public static SelRegistro SelRegistroRamaisVendedor(BuscaSelRegistro pFiltro, int empresa, int revenda, bool multiplaEscolha = false)
        {
            var retorno = new SelRegistro();

            retorno.fIndice = 0;
            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Ramal";
            // Only vendedores with an extension are listed, keyed by the extension.
            retorno.fCommandText = $@" SELECT 
                                      FVE.RAMAL Ramal,
                                      FVE.NOME Nome
                                  FROM FAT_VENDEDOR FVE
                                  WHERE FVE.RAMAL IS NOT NULL
                                    AND FVE.EMPRESA = :Empresa
                                    AND FVE.REVENDA = :Revenda";

            retorno.Parameters = new { Empresa = empresa, Revenda = revenda };
            retorno.Colunas = new string[] { "Ramal", "Vendedor" };
            retorno.fMultiplaEscolha = multiplaEscolha;
            retorno.fSelecionados = pFiltro.Selecionados;

            retorno.execute();

            return retorno;
        }
        
        
        public FatVendedor ObterDadosBaseVendedorPorUsuario(int empresa, int revenda, int usuario, IDbTransaction transaction = null)
        {
            // Basic identity of the user's vendedor row, read inside the optional transaction.
            var sql = @"SELECT EMPRESA Empresa,
                                       REVENDA Revenda,
                                       VENDEDOR Vendedor,
                                       USUARIO Usuario,
                                       NOME Nome
                                  FROM FAT_VENDEDOR 
                                 WHERE EMPRESA = :empresa 
                                   AND REVENDA = :revenda 
                                   AND USUARIO = :usuario";

            return DbContext.Obter<FatVendedor>(sql, new {empresa, revenda, usuario}, transaction);
        }
    }
}
