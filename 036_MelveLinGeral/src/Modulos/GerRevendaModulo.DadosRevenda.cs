/*
 * Reads and updates per-branch settings in the GER_REVENDA table, where each row is keyed by
 * EMPRESA and REVENDA, through the module's DbContext, and builds SelRegistro pickers that list
 * branches. Most readers bind empresa and revenda as named parameters from anonymous objects, so
 * each property name must match its :name in the SQL; a few build the SQL text by interpolating
 * values instead. The picker methods fill a SelRegistro with a query, key columns, separators and
 * the prior selection, call execute() and return it. The user-scoped pickers first ask
 * FuncoesGerais for the user's group, and group 0 takes the unrestricted query. Some readers
 * accept an optional transaction so they can run inside a caller's unit of work, and several throw
 * BeltaroException when required settings are missing.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using System.Data.Common;
using MelveLin.DTO.Requests.Financeiro.Alcadas;

namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo : BaseModulo
    {
        /// <summary>
        /// Multi-select picker over every branch of every company, with no filter. The key combines
        /// Empresa and Revenda, and this picker alone sets fChaveTipoString to true. The
        /// selecionados argument is handed to the picker as the prior selection.
        /// </summary>
        public SelRegistro SelecionaEmpresaRevenda(string selecionados)
        {
            SelRegistro registro = new SelRegistro
            {
                fChaveTipoString = true,
                fSeparadorCampo = ".",
                fCampoChave = "Empresa;Revenda",
                Colunas = new string[] { "Empresa", "Revenda", "Nome Fantasia" },
                fCommandText = "SELECT EMPRESA, REVENDA, NOME_FANTASIA FROM GER_REVENDA ",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = selecionados
            };
            // execute() is called only after every property is set, and the caller receives the
            // executed picker.
            registro.execute();

            return registro;
        }

        public SelRegistro SelRegistroCentralAgendamento(SelRegistroCentralAgendamentoRequest pFiltro,
                                                         bool multiplaEscolha = false)
        {
            string sqlComanndText = string.Empty;

            // A group value of 0 takes the unrestricted branch list. Any other group value gets
            // the menu-based query in the else branch.
            if (new FuncoesGerais().BuscaGrupo(pFiltro.Usuario, null) == 0)
            {
                sqlComanndText = @"SELECT REVENDA, NOME_FANTASIA
                                from GER_REVENDA";

                if (pFiltro.FiltrarEmpresa)
                {
                    // Without FiltrarEmpresa the rows span every company, while the key below is
                    // Revenda alone, so branches with the same number in two companies share one
                    // key.
                    sqlComanndText += $" where EMPRESA = {pFiltro.Empresa}";
                }

                // Appended after the optional WHERE so that the ORDER BY always ends the
                // statement.
                sqlComanndText += @" order by REVENDA";
            }
            else
            {
                // A branch is listed when it belongs to pFiltro.Empresa, the user has a
                // GER_USUARIO_MENU row for it, and the user also has a menu 70100 row on it. The
                // filter's own Empresa/Revenda is always listed if it exists. Example: user 5,
                // company 1, revenda 3, with menu rows, including 70100, only for branch 2:
                // branches 2 and 3 are listed, ordered by REVENDA.
                sqlComanndText = @$"select GR.REVENDA, GR.NOME_FANTASIA  
                         from GER_REVENDA GR 
                       where (GR.REVENDA in (select distinct GUM.REVENDA 
                                           from GER_USUARIO_MENU GUM 
                                             where GUM.EMPRESA = {pFiltro.Empresa}
                                               and GUM.USUARIO = {pFiltro.Usuario}
                                                and GUM.EMPRESA = GR.EMPRESA 
                                                and GUM.REVENDA = GR.REVENDA) 
                          and GR.REVENDA in (select B.REVENDA from GER_USUARIO_MENU B 
                                              where B.EMPRESA = GR.EMPRESA 
                                                 and B.REVENDA = GR.REVENDA 
                                                 and B.MENU = 70100 
                                                 and B.USUARIO = {pFiltro.Usuario}))
                          or (GR.EMPRESA =  {pFiltro.Empresa}
                             and GR.REVENDA = {pFiltro.Revenda})
                       order by GR.REVENDA ";
            }

            // The key is Revenda alone with ";" as field separator, unlike the Empresa;Revenda
            // pickers, which is why both queries return only REVENDA and NOME_FANTASIA.
            SelRegistro registro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Revenda",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = sqlComanndText,
                Colunas = new string[] { "Revenda", "Razão Social" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            registro.execute();
            return registro;
        }

        /// <summary>
        /// Lists the branches of companies numbered above 0, so rows with EMPRESA 0 or negative are
        /// excluded, ordered by company and then branch. pFiltro contributes only the prior
        /// selection.
        /// </summary>
        public SelRegistro SelRegistroRevendaSimplificado(SelRegistroRevendaSimplificadoRequest pFiltro, bool fMultiplaEscolha = false)
        {
            string sqlCommandText = $@" select EMPRESA,
                                REVENDA,
                                NOME_FANTASIA 
                           from GER_REVENDA
                          where EMPRESA > 0 
                          order by EMPRESA, REVENDA ";

            SelRegistro registro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Empresa;Revenda",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sqlCommandText,
                Colunas = new string[] { "Empresa", "Revenda", "Razão Social" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            registro.execute();
            return registro;
        }

        /// <summary>
        /// COUNT(gr.Uf) ignores NULLs. The method returns true only when the branch exists and its
        /// UF is one of the nine listed. Any other UF, a NULL UF or no matching row counts 0 and
        /// gives false.
        /// </summary>
        public bool VerificaEstadoliberacaoRenaveUsado(int empresa, int revenda)
        {
            const string sqlCommandText = @"SELECT 
	                            Count(gr.Uf)
                            FROM
	                            GER_REVENDA gr
                            WHERE
								gr.EMPRESA = :empresa
                            AND
                                gr.REVENDA = :revenda
                            AND
                                gr.UF IN ('ES', 'SC', 'MT', 'GO', 'MS', 'PE', 'SP', 'PR', 'SE')";
            var param = new { empresa, revenda };

            return DbContext.ObterScalar<int>(sqlCommandText, param) >= 1;
        }

        /// <summary>
        /// Returns every company/branch pair with no filter, ordered. Pass transacao to read within
        /// a caller's open transaction and see its uncommitted rows.
        /// </summary>
        public List<CodEmpresaRevendaModel> ObterCodigoTodasRevendas(IDbTransaction transacao = null)
        {
            const string sqlCommandText = @"select EMPRESA as Empresa,
                                                                         REVENDA as Revenda
                                                                    from GER_REVENDA
                                                                order by EMPRESA, REVENDA";

            return DbContext.ObterLista<CodEmpresaRevendaModel>(sqlCommandText, transaction: transacao);
        }

        /// <summary>
        /// The argument order is (revenda, empresa), the reverse of ObterUF. Values bind by name,
        /// so a call with swapped arguments silently reads another branch: ObterEstado(1, 2) reads
        /// EMPRESA 2, REVENDA 1.
        /// </summary>
        public string ObterEstado(int revenda, int empresa, IDbTransaction transaction = null)
        {
            const string sqlCommandText = @"SELECT 
	                            gr.Uf
                            FROM
	                            GER_REVENDA gr
                            WHERE
								gr.EMPRESA = :empresa
                            AND
                                gr.REVENDA = :revenda";
            var param = new { empresa, revenda };

            return DbContext.ObterScalar<string>(sqlCommandText, param, transaction);
        }

        /// <summary>
        /// Maps the certificate path, its password and the NF-e integration columns of one branch
        /// onto DadosCertificado through the column aliases. Renaming an alias breaks that mapping.
        /// </summary>
        public DadosCertificado ObterDadosCertificado(int empresa, int revenda)
        {
            const string sqlCommandText = @"SELECT PATH_CERTIFICADO AS PathCertificado,
                               PASSWORD_CERTIFICADO AS PasswordCertificado,
                               NFE_CERTIFICADO AS NfeCertificado,
                               WS_INTEGRACAO_NFE AS WsIntegracaoNfe,
                               TIPO_UTILIZACAO_NFE TipoUtilizacaoNfe
                          FROM GER_REVENDA
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda";
            var param = new { empresa, revenda };

            return DbContext.Obter<DadosCertificado>(sqlCommandText, param);
        }

        /// <summary>
        /// The parameter names are capitalized here. The anonymous object's properties must stay
        /// Empresa and Revenda to bind :Empresa and :Revenda.
        /// </summary>
        public DiretorioParametrosModel ObterDiretorioParametrosModel(int Empresa, int Revenda)
        {
            const string sqlCommandText = @"SELECT DIR_IMAGEM_CLIENTE AS DirImagemCliente, DIR_IMAGEM_NOTA_FISCAL AS DirImagemNotaFiscal, 
                     SEPARADOR_IMAGEM AS Separador, TERMINACAO_IMAGEM AS Terminacao FROM GER_REVENDA
                     WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            var param = new { Empresa, Revenda };

            return DbContext.Obter<DiretorioParametrosModel>(sqlCommandText, param);
        }

        /// <summary>
        /// Guarantees a complete result. A missing row, or any of the four image settings being
        /// null or empty, throws BeltaroException, so callers never receive a partially filled
        /// model.
        /// </summary>
        public DiretorioParametrosModel BuscaParametrosImagens(int empresa, int revenda)
        {
            DiretorioParametrosModel DiretorioParametros = ObterDiretorioParametrosModel(empresa, revenda);

            if (DiretorioParametros == null || string.IsNullOrEmpty(DiretorioParametros.DirImagemCliente) ||
                string.IsNullOrEmpty(DiretorioParametros.DirImagemNotaFiscal) || string.IsNullOrEmpty(DiretorioParametros.Separador) ||
                string.IsNullOrEmpty(DiretorioParametros.Terminacao))
            {
                throw new BeltaroException("Parâmetros de imagem não encontrados.");
            }

            return DiretorioParametros;
        }

        /// <summary>
        /// Returns the stored CNPJ text exactly as the column holds it, with whatever formatting it
        /// has.
        /// </summary>
        public string ObterCnpj(int empresa, int revenda)
        {
            const string sqlCommandText = @"SELECT 
	                            CNPJ 
                            FROM 
	                            ger_revenda
                            WHERE 
	                            empresa = :empresa
                            AND 
	                            revenda = :revenda";
            var param = new { empresa, revenda };

            return DbContext.ObterScalar<string>(sqlCommandText, param);
        }

        /// <summary>
        /// Reads EQUALS_ID_CLIENTE of one branch as int. AtualizarIdClienteEquals writes the same
        /// column.
        /// </summary>
        public int ObterIdEquals(int empresa, int revenda)
        {
            const string sqlCommandText = @"select EQUALS_ID_CLIENTE
                                from GER_REVENDA
                                where EMPRESA = :empresa
                                and REVENDA = :revenda";

            var param = new { empresa, revenda };

            return DbContext.ObterScalar<int>(sqlCommandText, param);
        }

        /// <summary>
        /// Loads the registration, address and PIS/COFINS percentage columns of one branch into
        /// DadosRevendaModel. EMPRESA itself is not selected, so the model's company must come from
        /// the caller.
        /// </summary>
        public DadosRevendaModel ObterInformacoesRevenda(int empresa, int revenda)
        {
            const string sqlCommandText = @"SELECT
								gr.REVENDA AS Revenda,
                                gr.NOME_FANTASIA AS NomeFantasia,
                                gr.RAZAO_SOCIAL AS RazaoSocial,
								gr.INSC_ESTADUAL as InscricaoEstadual,
                                gr.INSC_MUNICIPAL as InscricaoMunicipal,
                                gr.COD_CNAE_FISCAL as Cnae,
                                gr.CNPJ as Cnpj,
                                gr.ENDERECO as Endereco,
                                gr.NRO_ENDERECO as Nro,
                                gr.COMPLEMENTO as Complemento,
                                gr.CIDADE as Cidade,
                                gr.UF as Uf,
                                gr.CEP as Cep,
                                gr.BAIRRO as Bairro,
                                gr.PCT_PIS as PctPis,
                                gr.PCT_COFINS as PctCofins
                             FROM
                                GER_REVENDA gr
                             WHERE 
 	                            gr.EMPRESA = :empresa
                             AND
 	                            gr.REVENDA = :revenda";

            var param = new { empresa, revenda };

            return DbContext.Obter<DadosRevendaModel>(sqlCommandText, param);
        }

        /// <summary>
        /// Lists the company's branches whose CNPJ is not in listCnpj. The comma-separated text is
        /// split into an array bound to the NOT IN list, and the entries are not trimmed: "111,
        /// 222" compares " 222" with its leading space. A null listCnpj throws on Split, and rows
        /// with a NULL CNPJ never pass NOT IN.
        /// </summary>
        public IList<DropdownEquals> ObterInformacoesParaDropdownEquals(int empresa, string listCnpj)
        {
            const string sqlCommandText = @"SELECT
								gr.REVENDA AS id,
                                gr.NOME_FANTASIA AS dsNomeFantasia,
                                gr.RAZAO_SOCIAL AS dsRazaoSocial,
                                gr.CNPJ as nrCpfCnpj,
                                gr.EQUALS_ID_CLIENTE
                             FROM
                                GER_REVENDA gr
                             WHERE
                                gr.CNPJ NOT IN :listCnpj
                             AND
 	                         	gr.EMPRESA = :empresa";

            var param = new { empresa, listCnpj = listCnpj.Split(',') };

            return DbContext.ObterLista<DropdownEquals>(sqlCommandText, param);
        }

        /// <summary>
        /// Sets EQUALS_ID_CLIENTE for one branch. This method does not check how many rows were
        /// affected, so an unknown branch changes nothing without notice.
        /// </summary>
        public void AtualizarIdClienteEquals(int empresa, int revenda, int cliente)
        {
            const string sqlCommandText = @"update GER_REVENDA
                                set EQUALS_ID_CLIENTE = :cliente
                                where EMPRESA = :empresa
                                and REVENDA = :revenda";

            var param = new { empresa, revenda, cliente };

            DbContext.Execute(sqlCommandText, param);
        }

        /// <summary>
        /// Runs SQL_REVENDAS_PRODUCAO and appends SQL_REVENDAS_PRODUCAO_NFE unless producaoNfe is
        /// false. The text is concatenated directly, so the appended part has to continue the base
        /// query's conditions.
        /// </summary>
        public List<CodEmpresaRevendaModel> ObterRevendasProducao(bool producaoNfe = true)
        {
            var sqlCommandText = SQL_REVENDAS_PRODUCAO;
            if (producaoNfe)
            {
                sqlCommandText += SQL_REVENDAS_PRODUCAO_NFE;
            }
            return DbContext.ObterLista<CodEmpresaRevendaModel>(sqlCommandText);
        }
        /// <summary>
        /// Async counterpart of ObterRevendasProducao with the same query assembly. A change to one
        /// needs the same change in the other.
        /// </summary>
        public async Task<List<CodEmpresaRevendaModel>> ObterRevendasProducaoAsync(bool producaoNfe = true)
        {
            var sqlCommandText = SQL_REVENDAS_PRODUCAO;
            if (producaoNfe)
            {
                sqlCommandText += SQL_REVENDAS_PRODUCAO_NFE;
            }
            return await DbContext.ObterListaAsync<CodEmpresaRevendaModel>(sqlCommandText);
        }
        /// <summary>
        /// True when the module's current Empresa/Revenda appears in the base production query. The
        /// NFe part is not appended here, so this is a narrower check than ObterRevendasProducao
        /// with its default of true. The base text has to accept a trailing " and ..." condition.
        /// </summary>
        public bool RevendaProducao()
        {
            string sqlCommandText = SQL_REVENDAS_PRODUCAO + $" and EMPRESA = {Empresa} and REVENDA = {Revenda}";
            return DbContext.Obter<CodEmpresaRevendaModel>(sqlCommandText) != null;
        }

        /// <summary>
        /// Reads one branch's financing-integration flag, the authorized CPF/CNPJ and the
        /// accounting-integration branch into one model.
        /// </summary>
        public RevendaIntegracaoFinanItauModel ObterUtilizaFinanciamentoItau(int empresa, int revenda)
        {
            const string sqlCommandText = @"select 
                            USA_INTEGRACAO_FINAN_ITAU UsaIntegracaoFinanItau, 
                            CPFCNPJ_AUTORIZADO_CREDLINE CpfCnpjAutorizadoCredline,
                            REVENDA_INTEGRACAO_CONTABIL RevendaIntegracaoContabil
                          FROM GER_REVENDA WHERE EMPRESA = :empresa and REVENDA = :revenda";
            var param = new { empresa, revenda };

            return DbContext.Obter<RevendaIntegracaoFinanItauModel>(sqlCommandText, param);
        }

        /// <summary>
        /// Same UF read as ObterEstado, but with the arguments ordered (empresa, revenda) and an
        /// optional transaction.
        /// </summary>
        public string ObterUF(int empresa, int revenda, IDbTransaction transaction = null)
        {
            const string sqlCommandText = @"SELECT UF FROM GER_REVENDA WHERE EMPRESA = :empresa and REVENDA = :revenda ";
            var param = new { empresa, revenda };

            return DbContext.ObterScalar<string>(sqlCommandText, param, transaction);
        }

        /// <summary>
        /// Exact text match on CNPJ, so the argument needs the same formatting as the stored value.
        /// Returns Empresa, Revenda and Marca of the match.
        /// </summary>
        public CodEmpresaRevendaModel ObterEmpresaRevendaPorCNPJ(string cnpj)
        {
            const string sqlCommandText = @"select 
                                EMPRESA as Empresa,
                                REVENDA as Revenda,
                                MARCA as Marca
                            from 
                                GER_REVENDA
                            where 
                                CNPJ = :cnpj";
            var param = new { cnpj };

            return DbContext.Obter<CodEmpresaRevendaModel>(sqlCommandText, param);
        }

        /// <summary>
        /// Reads AMBIENTE_RENAVE of the branch as an int, exactly as stored.
        /// </summary>
        public int ObterAmbienteRenave(int empresa, int revenda)
        {
            const string sqlCommandText = @"SELECT 
	                        gr.AMBIENTE_RENAVE 
                        FROM 
	                        GER_REVENDA gr
                        WHERE 
	                        gr.EMPRESA = :empresa 
                        AND 
	                        gr.REVENDA = :revenda ";

            var param = new { empresa, revenda };

            return DbContext.ObterScalar<int>(sqlCommandText, param);
        }

        /// <summary>
        /// Lists every branch, across all companies, whose PATH_CERTIFICADO_RENAVE is not NULL.
        /// </summary>
        public IList<CodEmpresaRevendaModel> ObterEmpresaRevendaQuePossuiCertificadoRenave()
        {
            const string sqlCommanText = @"select 
                                EMPRESA as Empresa,
                                REVENDA as Revenda
                            from 
                                GER_REVENDA
                            where 
                               PATH_CERTIFICADO_RENAVE IS NOT NULL";

            return DbContext.ObterLista<CodEmpresaRevendaModel>(sqlCommanText);
        }

        /// <summary>
        /// Applies the same completeness rule that EnviaEmail checks before sending: user, password
        /// and host must be non-empty and the port above 0. A missing row becomes an empty model,
        /// so the method returns false instead of failing. A NULL port does not compare as above 0,
        /// so it also gives false.
        /// </summary>
        public bool ValidaDadosEnvioEmail(int empresa, int revenda)
        {
            var sqlCommanText = $@"select USUARIO_EMAIL UsuarioEmail,
                                      SENHA_EMAIL SenhaEmail,
                                      HOST_EMAIL HostEmail,
                                      PORT_EMAIL PortEmail,
                                      UTILIZA_SSL_EMAIL UtilizaSslEmail,
                                      UTILIZA_OFFICE_365 UtilizaOffice365,
                                      READTIMEOUT Readtimeout,
                                      NOME_FANTASIA NomeFantasia,
                                      EMAIL_AGENDA EmailAgenda
                                from GER_REVENDA
                                where EMPRESA = {empresa}
                                  and REVENDA = {revenda} ";

            var configuracoesEmail = DbContext.Obter<GerRevendaEmailModel>(sqlCommanText) ?? new GerRevendaEmailModel();

            return !string.IsNullOrEmpty(configuracoesEmail.UsuarioEmail) && !string.IsNullOrEmpty(configuracoesEmail.SenhaEmail)
                        && !string.IsNullOrEmpty(configuracoesEmail.HostEmail) && configuracoesEmail.PortEmail > 0;
        }

        public string ObterDiretorioRenave(int empresa, int revenda)
        {
            const string sqlCommandText = @"SELECT 
	                            DIR_LOCAL_RENAVE_USADOS 
                            FROM 
	                            GER_REVENDA 
                            WHERE 
	                            EMPRESA = :empresa 
                            AND 
	                            REVENDA = :revenda";
            var param = new { empresa, revenda };

            return DbContext.ObterScalar<string>(sqlCommandText, param);
        }

        public string ObterPrecificacaoBeltaroEcommerce(int Empresa, string Revenda)
        {
            // Revenda is a string here and binds to :Revenda as text, for example '2'.
            const string sqlCommandText = @" SELECT PRECIFICACAO_LINXCOMMERCE 
                                  FROM GER_REVENDA
                                  WHERE EMPRESA = :Empresa 
                                  AND REVENDA = :Revenda";

            var param = new { Empresa, Revenda };

            // Empresa 0 is rejected before any query runs.
            if (Empresa.Equals(0))
            {
                throw new BeltaroException("Nenhuma Empresa informada!");
            }

            // A null or blank Revenda skips this check and is queried as given. "0" throws, and
            // non-numeric text makes Convert.ToInt32 throw FormatException. Example: (1, "0")
            // throws, while (1, "2") queries EMPRESA 1, REVENDA '2'.
            if (!string.IsNullOrWhiteSpace(Revenda) && Convert.ToInt32(Revenda).Equals(0))
            {
                throw new BeltaroException("Nenhuma Revenda informada!");
            }

            return DbContext.ObterScalar<string>(sqlCommandText, param) ?? null;
        }

        /// <summary>
        /// A renave value of "Z" reads UTILIZA_PROC_APROVA_ZERO. Any other value, null included,
        /// reads UTILIZA_PROC_APROVA_USADO.
        /// </summary>
        public bool VerificaSeUtilizaProcessoAprovacao(int empresa, int revenda, string renave)
        {
            string sqlCommandText = null;

            if (renave == "Z")
            {
                sqlCommandText = @"SELECT UTILIZA_PROC_APROVA_ZERO
                         FROM GER_REVENDA 
                         WHERE EMPRESA = :empresa AND REVENDA = :revenda
                ";
            }
            else
            {
                sqlCommandText = @"SELECT UTILIZA_PROC_APROVA_USADO
                         FROM GER_REVENDA 
                         WHERE EMPRESA = :empresa AND REVENDA = :revenda
                ";
            }
            var param = new { empresa, revenda };

            // Only a stored 'S' gives true; 'N' or a NULL value gives false.
            return DbContext.ObterScalar<char?>(sqlCommandText, param) == 'S';
        }

        /// <summary>
        /// Uses ExecuteScalar with an optional DbTransaction, not ObterScalar. A null or empty key
        /// throws BeltaroException, so a returned key is never empty.
        /// </summary>
        public string BuscaKeyConnect(int empresa, int revenda, DbTransaction transaction = null)
        {
            const string sqlCommandText = @"SELECT KEY_POSCONECT
                          FROM GER_REVENDA
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda";

            var param = new { empresa, revenda };

            string key = DbContext.ExecuteScalar<string>(sqlCommandText, param, transaction);

            if (string.IsNullOrEmpty(key))
            {
                throw new BeltaroException("Não há chave POS CONNECT cadastrada.");
            }

            return key;
        }

        /// <summary>
        /// Always reads branch 1 of company 1, whatever the module's current branch is. COALESCE
        /// turns a NULL AMBIENTE_POSCONECT into 0.
        /// </summary>
        public int GetAmbienteConnect()
        {
            const string sqlCommandText = "SELECT COALESCE(AMBIENTE_POSCONECT, 0) AS AMBIENTE FROM GER_REVENDA WHERE EMPRESA = 1 AND REVENDA = 1";
            return DbContext.ExecuteScalar<int>(sqlCommandText);
        }

        /// <summary>
        /// Returns the account IDs of all branches, across companies, that have USA_POSCONECT = 'S'
        /// and an ID set. Repeated IDs are not removed.
        /// </summary>
        public List<string> ObterListaAccountIdPosConnect()
        {
            const string sqlCommanText = "SELECT ACCOUNT_ID_POSCONECT FROM GER_REVENDA WHERE ACCOUNT_ID_POSCONECT IS NOT NULL AND USA_POSCONECT = 'S'";
            return DbContext.ObterLista<string>(sqlCommanText);
        }

        /// <summary>
        /// The LEFT JOIN keeps the branch even when it has no active PDV, which gives UsaQRBeltaro
        /// 0. UsaConnect is 1 only when USA_POSCONECT is 'S'. When no branch matches, a default
        /// model is returned instead of null.
        /// </summary>
        public MeiosDePagamentosIntegracoesModel ObterIntegracoes(int empresa, int revenda)
        {
            const string sqlCommandText = @"SELECT CASE 
		                            WHEN GR.USA_POSCONECT = 'S' THEN 1
		                            ELSE 0
	                           END AS UsaConnect,
	                           CASE
	                                WHEN PDV.ID_PDV IS NOT NULL THEN 1
	                                ELSE 0
	                           END AS UsaQRBeltaro
                          FROM GER_REVENDA GR
	                 LEFT JOIN FAT_CADASTRO_PDV PDV ON (PDV.EMPRESA = GR.EMPRESA AND PDV.REVENDA = GR.REVENDA AND STATUS = 'active')
                         WHERE GR.EMPRESA = :empresa
                           AND GR.REVENDA = :revenda";

            var param = new { empresa, revenda };

            return DbContext.Obter<MeiosDePagamentosIntegracoesModel>(sqlCommandText, param) ?? new MeiosDePagamentosIntegracoesModel();
        }

        /// <summary>
        /// Reads the five payment-condition codes of one branch, optionally inside the caller's
        /// transaction. When nothing is found it throws rather than returning null, so callers can
        /// use the result directly.
        /// </summary>
        public CondicoesPagamentoConnectModel ObterCondicoesPagamentoConnect(int empresa, int revenda, DbTransaction transaction = null)
        {
            const string sqlCommandText = @"SELECT CONDICAO_PAGCRE_POSCONECT Credito,
                               CONDICAO_PAGDEB_POSCONECT Debito,
                               CONDICAO_PAGAD_POSCONECT Adiantamento,
                               CONDICAO_PAGADPIX_POSCONECT AdiantamentoPix,
                               CONDICAO_PAGPIX_POSCONECT Pix
                          FROM GER_REVENDA
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda";

            var param = new { empresa, revenda };

            return (DbContext.Obter<CondicoesPagamentoConnectModel>(sqlCommandText, param, transaction)
                    ?? throw new BeltaroException("Não foram encontradas condições de pagamento POS Connect cadastradas."));
        }

        /// <summary>
        /// Branches the user reaches through any menu (no menu filter), as "Empresa;Revenda" keys;
        /// user 0 or a user of group 0 reaches every branch.
        /// </summary>
        public SelRegistro SelRegistroBuscaEmpresaRevendaUsuario(SelRegistroEmpresaRevendaUsuarioRequest pFiltro)
        {
            string sql;
            // When the user is 0, the condition short-circuits before BuscaGrupo, so the group
            // lookup runs only for nonzero users.
            if (pFiltro.Usuario == 0 || new FuncoesGerais().BuscaGrupo(pFiltro.Usuario) == 0)
            {
                sql = @"select GR.EMPRESA as Empresa, GR.REVENDA as Revenda, GR.NOME_FANTASIA as NomeFantasia
                          from GER_REVENDA GR
                         order by GR.EMPRESA, GR.REVENDA";
            }
            else
            {
                // DISTINCT collapses the many menu rows a user has for one branch into a single
                // row per branch.
                sql = @"select distinct GR.EMPRESA as Empresa, GR.REVENDA as Revenda, GR.NOME_FANTASIA as NomeFantasia
                          from GER_USUARIO_MENU GMU
                         inner join GER_REVENDA GR on (GR.EMPRESA = GMU.EMPRESA
                                                  and GR.REVENDA = GMU.REVENDA)
                         where GMU.USUARIO = :usuario
                         order by GR.EMPRESA, GR.REVENDA";
            }

            SelRegistro registro = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
                fCampoChave = "Empresa;Revenda",
                fCommandText = sql,
                Parameters = new { usuario = pFiltro.Usuario },
                Colunas = new string[] { "Empresa", "Revenda", "Razão social" },
                fCampoDescricao = "Razão social"
            };
            registro.execute();
            return registro;
        }

        /// <summary>
        /// indice selects the shape: 1 keys by Empresa;Revenda and 2 keys by Revenda alone, and the
        /// same number goes to BuscaEmpresaRevendaUsuario. fIndice stays 0 either way. Any other
        /// indice leaves the key, query and columns unset when execute() runs.
        /// </summary>
        public SelRegistro SelRegistroBuscaEmpresaRevendaUsuario(SelRegistroEmpresaRevendaUsuarioRequest pFiltro, int codMenu, bool multiplaEscolha = true, int indice = 1)
        {
            Cadastro.Usuarios.UsuariosModulo usuario = new Cadastro.Usuarios.UsuariosModulo();
            SelRegistro registro = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            switch (indice)
            {
                case 1:
                    registro.fCampoChave = "Empresa;Revenda";
                    registro.fCommandText = usuario.BuscaEmpresaRevendaUsuario(codMenu, pFiltro.Usuario, 1);
                    registro.Colunas = new string[] { "Empresa", "Revenda", "Razão social" };
                    registro.fCampoDescricao = "Razão social";
                    break;
                case 2:
                    registro.fCampoChave = "Revenda";
                    registro.fCommandText = usuario.BuscaEmpresaRevendaUsuario(codMenu, pFiltro.Usuario, 2);
                    registro.Colunas = new string[] { "Revenda", "Nome" };
                    registro.fCampoDescricao = "Nome";
                    break;
            }
            registro.execute();
            return registro;
        }

        /// <summary>
        /// Returns the stored login, password and two PDF-request flag columns of the branch from
        /// its INFOCAR_ columns.
        /// </summary>
        public AcessoInfoCarModel RetornaAcessoInfoCar(int empresa, int revenda)
        {
            const string sqlCommandText = @"select 
                   	    INFOCAR_USUARIO InfocarUsuario
                       	,INFOCAR_SENHA InfocarSenha
                   	    ,INFOCAR_SOL_PDF_AVA InfocarSolPdfAva
                       	,INFOCAR_SOL_PDF_SEG InfocarSolPdfSeg
                    from 
                       	GER_REVENDA 
                    where 
                       	EMPRESA = :empresa
                     and REVENDA = :revenda ";

            var param = new { empresa, revenda };

            return DbContext.Obter<AcessoInfoCarModel>(sqlCommandText, param);
        }

        /// <summary>
        /// Sets only the user and password to NULL; the two PDF flags keep their values.
        /// </summary>
        public void ResetCredenciaisInfoCar(int empresa, int revenda)
        {
            const string sqlCommandText = @"update GER_REVENDA SET INFOCAR_USUARIO = NULL, INFOCAR_SENHA = NULL
                     where 
                        	 EMPRESA = :empresa
                      and REVENDA = :revenda ";

            var param = new { empresa, revenda };

            DbContext.Execute(sqlCommandText, param);
        }
    }
}
