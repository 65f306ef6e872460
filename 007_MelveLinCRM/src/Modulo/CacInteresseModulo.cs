/*
 * Reads and writes purchase-interest rows of the CAC_INTERESSE table. Each row is keyed by the
 * INTERESSE number and tied to a contact through EMPRESA, REVENDA and CONTATO. Every statement
 * uses named ':' parameters, filled by property name from an anonymous object or a model, and the
 * column aliases in the SELECTs are what map result columns onto model properties. Write methods
 * take an optional IDbTransaction so they can join a caller's unit of work. New INTERESSE numbers
 * come from the funcoesGerais field; CriaCacInteresse generates none, so PopulaCamposGravar is the
 * step that fills in the key, the contact and the default quantity before an insert.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.VeiculoCompartilhado.Model;

using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.VO;
using MelveLin.DTO.Interfaces.Geral;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Módulo da classe <see cref="CacInteresseModulo"/>.
    /// </summary>
    public class CacInteresseModulo : BaseModulo, ICacInteresseModulo
    {

		/// <summary>
		/// Numbering helper shared by PostInteresseSimplificado and PopulaCamposGravar, which both
		/// draw the next free INTERESSE from it.
		/// </summary>
		private FuncoesGerais funcoesGerais;

        /// <summary>
        /// Chains to the main constructor with a null context, so funcoesGerais is still created
        /// when this overload is used.
        /// </summary>
        public CacInteresseModulo() : this(null) { }
		#region Constructors

		/// <summary>
		/// Inicializacao de conexao com o banco de dados.
		/// </summary>
		/// <param name="dbContext">Instancia da base de dados vigente.</param>
		public CacInteresseModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
			// Each module instance gets its own helper, so nothing about numbering state is shared
			// between instances through this field.
			funcoesGerais = new FuncoesGerais();
		}

		/// <summary>
		/// Column list shared by ObterDadosInteressePorContato and
		/// InicializaStarClassAutomoveisContatosInteresse, which append their own WHERE clause to
		/// it. Each alias equals a property name on the target model, and that is how the mapping
		/// finds its fields. Here COR is aliased as Cor, matching CriaCacInteresse.
		/// ObterDadosInteresse aliases the same column as CorExterna, so a model filled from one
		/// query and saved by the other insert will not carry the colour across.
		/// </summary>
		private readonly string SELECT_STRING = @" SELECT 
						INTERESSE Interesse,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						MODELO Modelo,
						QTD_PRETENDIDA QtdPretendida,
						POSSIBILIDADE_FECHAR PossibilidadeFechar,
						PRETENDIDO_NU PretendidoNu,
						PLACA_VEI_CLIENTE PlacaVeiCliente,
						PLACA_VEI_INTERESSE PlacaVeiInteresse,
						CHASSI Chassi,
						AVALIACAO Avaliacao,
						ANO Ano,
						COR Cor,
						COMBUSTIVEL Combustivel,
						APRESENTADO_NU ApresentadoNu,
						TESTE_DRIVE_NU TesteDriveNu,
						CATEGORIA_INTERESSE CategoriaInteresse,
						PRAZO_INTENCAO_COMPRA PrazoIntencaoCompra,
						FORMA_PAGTO FormaPagto,
						DTA_TESTE_DRIVE DtaTesteDrive,
						MODELO_TESTE_DRIVE ModeloTesteDrive,
						RECEBE_CATALOGO RecebeCatalogo,
						RECEBE_PROPOSTA_FINANCIAMENTO RecebePropostaFinanciamento,
						PRAZO_FINANC_ANTERIOR PrazoFinancAnterior,
						NOVO_PRAZO_FINANC NovoPrazoFinanc,
						NOVO_VALOR_PARCELAS NovoValorParcelas,
						NOVA_TAXA_MENSAL NovaTaxaMensal,
						VAL_CRED_PRE_APROV ValCredPreAprov,
						DTA_FECHAMENTO DtaFechamento,
						INTERESSE_SINCRONIZACAO InteresseSincronizacao,
						PRECO Preco,
						TIPO_PAGTO TipoPagto,
						PRAZO_PAGTO PrazoPagto,
						TAXA Taxa,
						ICMS Icms,
						FATURAMENTO Faturamento,
						SEGUIMENTO Seguimento,
						TIPO_MOEDA TipoMoeda,
						DTA_TEST_DRIVE_REA DtaTestDriveRea,
						MOTIVO_NAO_TESTDRIVE MotivoNaoTestdrive,
						OBS_TEST_DRIVE ObsTestDrive,
						MAIOR_UTILIZACAO MaiorUtilizacao,
						MAIOR_UTILIZACAO_DESC MaiorUtilizacaoDesc,
						DTA_ENTREVISTA_CONS DtaEntrevistaCons,
						OPCIONAL_TORRE OpcionalTorre,
						PRINCIPAIS_ATIVIDADES_RENNOTIA PrincipaisAtividadesRennotia,
						HOBBIES_GOSTOS_RENNOTIA HobbiesGostosRennotia,
						PRINCIPAL_USUARIO_RENNOTIA PrincipalUsuarioRennotia,
						PACOTE Pacote,
						ACABAMENTO Acabamento,
						CLIENTE_MARCA ClienteMarca,
						TIPO_COMPRA TipoCompra,
						PRINCIPAL_USUARIO PrincipalUsuario,
						AVALIACAO_USADO AvaliacaoUsado,
						MOTIVO_COMPRA MotivoCompra,
						LISTA_ATRIBUTOS ListaAtributos,
						LISTA_TIPO_PGTO ListaTipoPgto,
						COR_INTERNA CorInterna,
						PERIODO_INTERESSE_COMPRA PeriodoInteresseCompra,
						FAMILIA Familia,
						MARCA_CLIENTE_ATUAL MarcaClienteAtual,
						MODELO_VEICULO_ATUAL ModeloVeiculoAtual,
						CODIGO_MARCA CodigoMarca,
						CODIGO_MODELO CodigoModelo,
						VERSAO_MODELO VersaoModelo
					FROM CAC_INTERESSE  ";
    #endregion

        #region Métodos Públicos
        /// <summary>
        /// Inserts only the short set of columns a quick registration needs and leaves the rest of
        /// the row to the database defaults. Values bind by property name from obj. The colour goes
        /// in as :CorExterna, the same name ObterDadosInteresse reads it back under.
        /// </summary>
        public void PostInteresseSimplificado(
            CacInteresseModel obj,
            IDbTransaction transaction = null)
        {
            // A zero key means a new record, so the next number is taken and written back into
            // obj, letting the caller see the key it got. Any other value, negative ones included,
            // is inserted exactly as given.
            if (obj.Interesse == 0)
            {
                obj.Interesse = funcoesGerais.BuscaProximoNumero(1, 1, "CAC_INTERESSE", "INTERESSE", 1, "", 0);
            }

            // The COR column is filled from the CorExterna property here, not from a property
            // named Cor as in CriaCacInteresse.
            var sql = @"Insert into CAC_INTERESSE 
                            (   INTERESSE, 
                                EMPRESA, 
                                REVENDA, 
                                CONTATO, 
                                MODELO, 
                                FAMILIA, 
                                QTD_PRETENDIDA, 
                                POSSIBILIDADE_FECHAR, 
                                PRETENDIDO_NU, 
                                CLIENTE_MARCA, 
                                MARCA_CLIENTE_ATUAL, 
                                MODELO_VEICULO_ATUAL, 
                                COR, 
                                COR_INTERNA, 
                                CODIGO_MARCA, 
                                CODIGO_MODELO, 
                                VERSAO_MODELO, 
                                ANO,
                                PRECO,
                                OPCIONAL_TORRE,
                                DTA_FECHAMENTO
                            ) Values 
                            (   :Interesse, 
                                :Empresa, 
                                :Revenda, 
                                :Contato, 
                                :Modelo, 
                                :Familia, 
                                :QtdPretendida, 
                                :PossibilidadeFechar, 
                                :PretendidoNu, 
                                :ClienteMarca, 
                                :MarcaClienteAtual, 
                                :ModeloVeiculoAtual,
                                :CorExterna, 
                                :CorInterna, 
                                :CodigoMarca, 
                                :CodigoModelo, 
                                :VersaoModelo, 
                                :Ano,
                                :Preco,
                                :OpcionalTorre,
                                :DtaFechamento
                            )";

            // Without a transaction the insert runs on the connection from
            // Utils.Conexao.GetInstance() rather than this module's DbContext. With one, it goes
            // through DbContext so it commits or rolls back together with the caller's other work.
            if (transaction == null)
            {
                Utils.Conexao.GetInstance().Execute(sql, obj);
            }
            else
            {
                DbContext.Execute(sql, obj, transaction);
            }
        }

        /// <summary>
        /// Retorna o interesse referente aos dados recebidos como parâmetro.
        /// </summary>
        public long ObterInteresseContato(
            int Empresa,
            int Revenda,
            long Contato)
        {
            // A contact can own several interests. This query has no ORDER BY, so which one the
            // scalar returns is not fixed; ObterUltimoInteresseContato uses MAX to give a
            // predictable answer.
            string sql = @"select INTERESSE from CAC_INTERESSE where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";
            var parametros = new
            {
                Empresa,
                Revenda,
                Contato
            };
            return this.DbContext.ExecuteScalar<long>(sql, parametros);
        }

        public long ObterUltimoInteresseContato(
            int Empresa,
            int Revenda,
            long Contato)
        {
            // MAX picks the highest key among the contact's interests. For example, keys 10, 14
            // and 12 return 14. With no rows MAX yields NULL, so the result then depends on how
            // ExecuteScalar<long> converts a null.
            var sql = @"select MAX(INTERESSE) from CAC_INTERESSE where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";
            var parametros = new
            {
                Empresa,
                Revenda,
                Contato
            };
            return this.DbContext.ExecuteScalar<long>(sql, parametros);
        }

        /// <summary>
        /// Retorna a informação de se o interesse é novo ou usado do interesse.
        /// </summary>
        public string ObterInteressePretendidoNU(long Interesse)
        {
            // Reads only the new/used flag of one interest by its key, without loading the rest of
            // the row.
            string sql = @"select PRETENDIDO_NU from CAC_INTERESSE where INTERESSE = :Interesse";
            var parametros = new { Interesse };
            return this.DbContext.ExecuteScalar<string>(sql, parametros);
        }

        /// <summary>
        /// Carrega dados do interesse.
        /// </summary>
        public CacInteresseModel ObterDadosInteresse(
            long Interesse)
        {
            // A single Append is made, so the builder only wraps one literal.
            StringBuilder sql = new StringBuilder();

            // COR is aliased as CorExterna so the model carries the colour under the same name
            // PostInteresseSimplificado binds when inserting. A record read here can therefore be
            // written back by that method without renaming the field.
            sql.Append(@" SELECT INTERESSE Interesse,
					                EMPRESA Empresa,
					                REVENDA Revenda,
					                CONTATO Contato,
					                MODELO Modelo,
					                FAMILIA Familia,
                                    QTD_PRETENDIDA QtdPretendida,
                                    POSSIBILIDADE_FECHAR PossibilidadeFechar,
					                PRETENDIDO_NU PretendidoNu,
					                CLIENTE_MARCA ClienteMarca,
					                MARCA_CLIENTE_ATUAL MarcaClienteAtual,
					                MODELO_VEICULO_ATUAL ModeloVeiculoAtual,
					                COR CorExterna,
					                COR_INTERNA CorInterna,
                                    CODIGO_MARCA CodigoMarca,
                                    CODIGO_MODELO CodigoModelo,
                                    VERSAO_MODELO VersaoModelo
		                       FROM CAC_INTERESSE
                              Where INTERESSE = :Interesse");



            var parametros = new { Interesse };

            // The lookup is by primary key, so at most one row maps into the returned model.
            var returnValue = DbContext.Obter<CacInteresseModel>(sql.ToString(), parametros);

            return returnValue;
        }

        /// <summary>
        /// Lists every interest of contacts that belong to the given client, newest key first,
        /// across all EMPRESA/REVENDA pairs, because no dealer filter is applied. The LEFT JOINs
        /// keep interests whose model or family is missing, with DesModelo, Marca and DesFamilia
        /// left null. The CASE turns the closing chance into a label: POSSIBILIDADE_FECHAR 2
        /// becomes 'Quente'. Any value outside 0–3 has no ELSE branch and gives a null label.
        /// </summary>
        public List<CacInteresseFaaModel> ObterDadosInteresseFaa(int Cliente)
        {
            // The correlated subquery ties each interest to a CAC_CONTATO row with the same
            // empresa, revenda and contato whose CLIENTE matches, which is how contacts are
            // resolved to the client.
            string sql = @" select INTE.INTERESSE as Interesse,
                                    INTE.EMPRESA as Empresa, 
                                    INTE.REVENDA as Revenda, 
                                    INTE.CONTATO as Contato, 
                                    INTE.MODELO as Modelo, 
                                    INTE.ANO as Ano, 
                                    FAM.MARCA as Marca, 
                                    FAM.DES_FAMILIA as DesFamilia, 
                                    INTE.POSSIBILIDADE_FECHAR as PossibilidadeFechar, 
                                    INTE.COMBUSTIVEL as Combustivel, 
                                    INTE.PRETENDIDO_NU as PretendidoNu, 
                                    MOD.DES_MODELO  as DesModelo ,
                                    CASE INTE.POSSIBILIDADE_FECHAR
                                       WHEN 0 THEN 'Frio' 
                                       WHEN 1 THEN 'Morno' 
                                       WHEN 2 THEN 'Quente' 
                                       WHEN 3 THEN 'Super Quente'                               
                                    END DesPossibilidadeFechar
                            FROM CAC_INTERESSE INTE 
                                LEFT JOIN VEI_MODELO MOD ON(MOD.EMPRESA = INTE.EMPRESA AND MOD.MODELO = INTE.MODELO) 
                                LEFT JOIN VEI_FAMILIA FAM ON(FAM.EMPRESA = MOD.EMPRESA AND FAM.FAMILIA = MOD.FAMILIA) 
                            WHERE INTE.CONTATO IN (SELECT CC.CONTATO FROM CAC_CONTATO CC 
                                                   WHERE CC.EMPRESA = INTE.EMPRESA AND CC.REVENDA = INTE.REVENDA 
					                               AND CC.CONTATO = INTE.CONTATO AND CC.CLIENTE = :Cliente) 
                            ORDER BY INTE.INTERESSE DESC";

            var parametros = new { Cliente };

            var returnValue = DbContext.ObterLista<CacInteresseFaaModel>(sql, parametros, null, true);

            return returnValue;
        }

        /// <summary>
        /// Decides whether a contact may proceed without registering an interest. The dealer's
        /// VEI_PARAMETRO row says whether an interest is mandatory, and the LEFT JOIN shows whether
        /// the contact has one. When a contact has several interests the join yields one row per
        /// interest. Every such row has a non-null Interesse and the same parameter value, so the
        /// outcome is the same whichever row is mapped.
        /// </summary>
        public RespostaVerificaInteresseContato VerificaInteresseContato(int empresa, int revenda, long contato)
        {
            var returnValue = new RespostaVerificaInteresseContato();
            string sql = @"SELECT VP.INTERESSE_OBRIGATORIO InteresseObrigatorio,
	                                   CI.INTERESSE Interesse
                                FROM VEI_PARAMETRO VP
                           LEFT JOIN CAC_INTERESSE CI ON (CI.EMPRESA = VP.EMPRESA AND CI.REVENDA = VP.REVENDA AND CONTATO = :contato)
                               WHERE VP.EMPRESA = :empresa AND VP.REVENDA = :revenda";
            var parametros = new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            };
            var descricao = DbContext.Obter<VerificaInteresseContatoModel>(sql, parametros);
            // A null result means no VEI_PARAMETRO row exists for the empresa/revenda, so neither
            // the mandatory check nor the brand rule runs.
            if (descricao != null)
            {
                // Only an exact "S" makes the interest mandatory. "N", a lowercase "s", an empty
                // value or null all fall to the else branch and let the contact pass.
                if (!String.IsNullOrEmpty(descricao.InteresseObrigatorio) && descricao.InteresseObrigatorio.Equals("S"))
                {
                    // Interesse is nullable because of the LEFT JOIN: a matched interest row gives
                    // a value, and no row gives null, which means no interest.
                    returnValue.PossuiInteresse = descricao.Interesse.HasValue;
                }
                else
                {
                    // When interests are optional the contact is treated as having one, whether or
                    // not a row exists.
                    returnValue.PossuiInteresse = true;
                }

                var mar = new GerRevendaModulo();
                // The brand is looked up only after a parameter row was found. A fresh
                // GerRevendaModulo is created on each call, so nothing is cached between calls.
                var marca = mar.ObterMarca(empresa, revenda);

                // For brand "RENNOTIA", when interests are mandatory and the contact has no new/used
                // indication, the registration tab is unlocked and PossuiInteresse is forced to
                // false even if an interest row exists. This runs after the mandatory check so
                // that it overrides that result.
                if ((marca == "RENNOTIA") && new CacContatoModulo().RetornaNovoUsadoContato(empresa, revenda, contato).IsNullOrEmpty() && "S".Equals(descricao.InteresseObrigatorio))
                {
                    returnValue.LiberaAbaRegistar = true;
                    returnValue.PossuiInteresse = false;
                }
            }

            // The message is tied only to the final flag, so it also appears in the "RENNOTIA" override
            // case and when no parameter row was found.
            if (!returnValue.PossuiInteresse)
            {
                returnValue.MensagemErro = "Este contato não possui um interesse.\nRegistre um interesse para continuar.";
            }

            return returnValue;
        }

        /// <summary>
        /// Verifica se a concessionaria possui interesses na tabela.
        /// </summary>
        public int VerificaQuantidadeRegistrosInteresse(int empresa, int revenda)
        {
            // Counts every interest of the dealer, whatever the contact. A dealer with no
            // interests gives 0.
            string sql = @" SELECT COUNT(*) AS total_interesse
                            FROM CAC_INTERESSE 
                            where EMPRESA = :empresa and REVENDA = :revenda";

            var parametros = new
            {
                empresa = empresa,
                revenda = revenda
            };

            // The count comes back through ObterScalar<int>, unlike the other scalar reads here,
            // which use ExecuteScalar.
            var returnValue = DbContext.ObterScalar<int>(sql, parametros);

            return returnValue;
        }

        /// <summary>
        /// Retorna uma lista com todos os registros de <see cref="CacInteresse"/> de acordo com o contanto.
        /// </summary>
        /// <param name="empresa">Empresa do contato.</param>
        /// <param name="revenda">Revenda do contato.</param>
        /// <param name="contato">Contato.</param>
        /// <param name="transaction">transação atual.</param>
        /// <returns>Lista com os registros da empresa.</returns>
        public List<CacInteresseModelCompleta> ObterDadosInteressePorContato(int empresa,
                                                                             int revenda,
                                                                             long contato, IDbTransaction transaction = null)
        {
            // The dealer and contact filter is appended to the shared column list. Because
            // SELECT_STRING ends with FROM CAC_INTERESSE, the WHERE follows it directly. There is
            // no ORDER BY, so the order of the returned interests is not fixed.
            string sql = @" " + SELECT_STRING + @"
					WHERE  CONTATO = :contato
                           AND EMPRESA = :empresa
                           AND REVENDA = :revenda";

            var parametros = new
            {
                contato = contato,
                empresa = empresa,
                revenda = revenda
            };

            // Passing the caller's transaction lets this read see rows that transaction has
            // inserted but not yet committed.
            var returnValue = DbContext.ObterLista<CacInteresseModelCompleta>(sql, parametros, transaction, true);

            return returnValue;
        }

        /// <summary>
        /// Retorna o registro de <see cref="CacInteresse"/> de acordo com o contanto.
        /// </summary>
        /// <param name="empresa">Empresa do contato.</param>
        /// <param name="revenda">Revenda do contato.</param>
        /// <param name="contato">Contato.</param>
        /// <returns>Registro de interesse do contato.</returns>
        public RegistroAbaStarclassVeiculosContatosInteresseResult InicializaStarClassAutomoveisContatosInteresse(int empresa,
                                                                             int revenda,
                                                                             long contato)
        {
            // Runs the same statement as ObterDadosInteressePorContato but maps it into a single
            // result object. For a contact with several interests, no ORDER BY fixes which row
            // that is.
            string sql = @" " + SELECT_STRING + @" 
					WHERE  CONTATO = :contato
                           AND EMPRESA = :empresa
                           AND REVENDA = :revenda";

            var parametros = new
            {
                contato = contato,
                empresa = empresa,
                revenda = revenda
            };

            var returnValue = DbContext.Obter<RegistroAbaStarclassVeiculosContatosInteresseResult>(sql, parametros);

            return returnValue;
        }

        /// <summary>
        /// Retorna Ultimo Interesse de um Cliente.
        /// </summary>
        public UltimoInteresseClienteModel ObterUltimoInteresseCliente(int empresa, int revenda, int cliente)
        {
            // Oracle's CONCAT accepts only two arguments, so the Oracle form nests two calls;
            // other databases get the three-argument form. Both build empresa, a dot and family.
            // For example, EMPRESA 1 and FAMILIA 20 give "1.20".
            string familia = this.DbContext.IsOracle() ? "CONCAT(CONCAT(I.EMPRESA, '.'), M.FAMILIA) Familia" : "CONCAT(I.EMPRESA, '.', M.FAMILIA) Familia";

            // SELECT is left out of this fragment so the dialect-specific prefix can be put in
            // front of it. The INNER JOINs drop interests whose model or family is missing. The
            // ordering puts the highest INTERESSE first.
            string sqlBase = @"   I.INTERESSE Interesse, 
                                    " + familia + @", 
                                    I.PRETENDIDO_NU NovoUsado, 
                                    VEF.MARCA Marca
                               FROM CAC_INTERESSE I
                         INNER JOIN CAC_CONTATO C ON (C.EMPRESA = I.EMPRESA 
                                                      AND C.REVENDA = I.REVENDA 
                                                      AND C.CONTATO = I.CONTATO) 
                         INNER JOIN VEI_MODELO M ON (M.EMPRESA = I.EMPRESA 
                                                     AND M.MODELO = I.MODELO)
                         INNER JOIN VEI_FAMILIA VEF ON (VEF.EMPRESA = M.EMPRESA 
                                                        AND VEF.FAMILIA = M.FAMILIA) 
                              WHERE C.EMPRESA = :empresa
                                AND C.REVENDA = :revenda
                                AND C.CLIENTE = :cliente
                           ORDER BY I.INTERESSE DESC";

            // On Oracle, ROWNUM is applied in an outer query, after the inner ORDER BY has sorted
            // the rows, so ROWNUM = 1 takes the highest key; filtering ROWNUM in the same query
            // would pick a row before sorting. Every other database gets TOP 1, which respects the
            // ORDER BY directly.
            string sql = this.DbContext.IsOracle() ? "SELECT * FROM (SELECT " + sqlBase + ") WHERE ROWNUM = 1" : "SELECT TOP 1 " + sqlBase;

            var parametros = new { empresa, revenda, cliente };

            var returnValue = this.DbContext.Obter<UltimoInteresseClienteModel>(sql, parametros);

            // A client with no matching interest gives null. The brand description is only filled
            // in when a row was found, using the Marca code the query returned.
            if (returnValue != null)
            {
                returnValue.MarcaDescricao = new GerMarcaModulo().ObterNomeMarca(returnValue.Marca);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true when the contact has at least one interest row for that dealer. Zero rows
        /// give false.
        /// </summary>
        public bool ExisteRegistroInteresse(int empresa, int revenda, long contato)
        {
            string sql = @"select count(1) from CAC_INTERESSE where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";

            var parametros = new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            };

            var returnValue = DbContext.ExecuteScalar<long>(sql, parametros);

            return returnValue > 0;
        }

        /// <summary>
        /// Deletes one interest by key and reports the outcome as text rather than a count. For
        /// example, one deleted row gives "1 registro(s) excluído(s) com sucesso", and an unknown
        /// key gives "Nenhum registro foi excluído.".
        /// </summary>
        public string ExcluiRegistroCacInteresse(long Interesse, IDbTransaction transaction = null)
        {

            string sql = @"DELETE FROM CAC_INTERESSE WHERE INTERESSE = :Interesse";
            try
            {
                // The model is used only as a parameter carrier; its Interesse property fills
                // :Interesse.
                var parameters = new CacInteresseBaseModel
                {
                    Interesse = Interesse
                };

                int linhasAfetadas = DbContext.Execute(sql, parameters, transaction);
                if (linhasAfetadas > 0)
                {
                    return linhasAfetadas + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }

            }
            catch (Exception ex)
            {
                // Any database failure is rethrown as BeltaroException with code 412 and the
                // original exception text appended to the message.
                throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_INTERESSE'." + ex, null, 412);
            }
        }

        /// <summary>
        /// Returns the interests of contacts whose CONTATO_ORIGEM is the given contact, meaning
        /// contacts derived from it, not the given contact's own interests. Results are ordered by
        /// the derived contact number.
        /// </summary>
        public List<VendaPrevistaVisitaModel> ListaVendaPrevista(int empresa, int revenda, long contato)
        {
            string sql = @" select CI.CONTATO Contato,                
                                   CI.EMPRESA Empresa,                
                                   CI.REVENDA Revenda,                
                                   CI.MODELO Modelo,                 
                                   CI.QTD_PRETENDIDA QtdPretendida,         
                                   CI.INTERESSE Interesse              
                            from CAC_INTERESSE CI      
                            inner join CAC_CONTATO CC on (CC.EMPRESA = CI.EMPRESA    
						                              and CC.REVENDA = CI.REVENDA    
						                              and CC.CONTATO = CI.CONTATO)
                            where CI.EMPRESA = :empresa
                              and CI.REVENDA = :revenda
                              and CC.CONTATO_ORIGEM = :contato
                            Order by CI.CONTATO ";


            var parametros = new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            };
            var returnValue = DbContext.ObterLista<VendaPrevistaVisitaModel>(sql, parametros, null, true);

            return returnValue;
        }

        /// <summary>
        /// Cria um registro na tabela <see cref="CacInteresse"/>.
        /// </summary>
        /// <param name="registro">Dados para criar o registro.</param>
        /// <param name="transaction">Transação pai, se existir.</param>
        /// <returns>Retorna o número de registros afetados.</returns>
        public int CriaCacInteresse(CacInteresseFaaCliModel registro, IDbTransaction transaction = null)
        {

            // Inserts every column from the record as it stands. No key is generated here, so
            // Interesse must already hold the value to store, as PopulaCamposGravar sets it.
            // Colour binds from the Cor property, unlike PostInteresseSimplificado, which uses
            // CorExterna.
            string sql = @"INSERT INTO CAC_INTERESSE (
                                   INTERESSE,
                                   EMPRESA,
                                   REVENDA,
                                   CONTATO,
                                   MODELO,
                                   QTD_PRETENDIDA,
                                   POSSIBILIDADE_FECHAR,
                                   PRETENDIDO_NU,
                                   PLACA_VEI_CLIENTE,
                                   PLACA_VEI_INTERESSE,
                                   CHASSI,
                                   AVALIACAO,
                                   ANO,
                                   COR,
                                   COMBUSTIVEL,
                                   APRESENTADO_NU,
                                   TESTE_DRIVE_NU,
                                   CATEGORIA_INTERESSE,
                                   PRAZO_INTENCAO_COMPRA,
                                   FORMA_PAGTO,
                                   DTA_TESTE_DRIVE,
                                   MODELO_TESTE_DRIVE,
                                   RECEBE_CATALOGO,
                                   RECEBE_PROPOSTA_FINANCIAMENTO,
                                   PRAZO_FINANC_ANTERIOR,
                                   NOVO_PRAZO_FINANC,
                                   NOVO_VALOR_PARCELAS,
                                   NOVA_TAXA_MENSAL,
                                   VAL_CRED_PRE_APROV,
                                   DTA_FECHAMENTO,
                                   INTERESSE_SINCRONIZACAO,
                                   PRECO,
                                   TIPO_PAGTO,
                                   PRAZO_PAGTO,
                                   TAXA,
                                   ICMS,
                                   FATURAMENTO,
                                   SEGUIMENTO,
                                   TIPO_MOEDA,
                                   DTA_TEST_DRIVE_REA,
                                   MOTIVO_NAO_TESTDRIVE,
                                   OBS_TEST_DRIVE,
                                   MAIOR_UTILIZACAO,
                                   MAIOR_UTILIZACAO_DESC,
                                   DTA_ENTREVISTA_CONS,
                                   OPCIONAL_TORRE,
                                   PRINCIPAIS_ATIVIDADES_RENNOTIA,
                                   HOBBIES_GOSTOS_RENNOTIA,
                                   PRINCIPAL_USUARIO_RENNOTIA,
                                   PACOTE,
                                   ACABAMENTO,
                                   CLIENTE_MARCA,
                                   TIPO_COMPRA,
                                   PRINCIPAL_USUARIO,
                                   AVALIACAO_USADO,
                                   MOTIVO_COMPRA,
                                   LISTA_ATRIBUTOS,
                                   LISTA_TIPO_PGTO,
                                   COR_INTERNA,
                                   PERIODO_INTERESSE_COMPRA,
                                   FAMILIA,
                                   MARCA_CLIENTE_ATUAL,
                                   MODELO_VEICULO_ATUAL,
                                   CODIGO_MARCA,
                                   CODIGO_MODELO,
                                   VERSAO_MODELO)
                                   VALUES (
                                   :Interesse,
                                   :Empresa,
                                   :Revenda,
                                   :Contato,
                                   :Modelo,
                                   :QtdPretendida,
                                   :PossibilidadeFechar,
                                   :PretendidoNu,
                                   :PlacaVeiCliente,
                                   :PlacaVeiInteresse,
                                   :Chassi,
                                   :Avaliacao,
                                   :Ano,
                                   :Cor,
                                   :Combustivel,
                                   :ApresentadoNu,
                                   :TesteDriveNu,
                                   :CategoriaInteresse,
                                   :PrazoIntencaoCompra,
                                   :FormaPagto,
                                   :DtaTesteDrive,
                                   :ModeloTesteDrive,
                                   :RecebeCatalogo,
                                   :RecebePropostaFinanciamento,
                                   :PrazoFinancAnterior,
                                   :NovoPrazoFinanc,
                                   :NovoValorParcelas,
                                   :NovaTaxaMensal,
                                   :ValCredPreAprov,
                                   :DtaFechamento,
                                   :InteresseSincronizacao,
                                   :Preco,
                                   :TipoPagto,
                                   :PrazoPagto,
                                   :Taxa,
                                   :Icms,
                                   :Faturamento,
                                   :Seguimento,
                                   :TipoMoeda,
                                   :DtaTestDriveRea,
                                   :MotivoNaoTestdrive,
                                   :ObsTestDrive,
                                   :MaiorUtilizacao,
                                   :MaiorUtilizacaoDesc,
                                   :DtaEntrevistaCons,
                                   :OpcionalTorre,
                                   :PrincipaisAtividadesRennotia,
                                   :HobbiesGostosRennotia,
                                   :PrincipalUsuarioRennotia,
                                   :Pacote,
                                   :Acabamento,
                                   :ClienteMarca,
                                   :TipoCompra,
                                   :PrincipalUsuario,
                                   :AvaliacaoUsado,
                                   :MotivoCompra,
                                   :ListaAtributos,
                                   :ListaTipoPgto,
                                   :CorInterna,
                                   :PeriodoInteresseCompra,
                                   :Familia,
                                   :MarcaClienteAtual,
                                   :ModeloVeiculoAtual,
                                   :CodigoMarca,
                                   :CodigoModelo,
                                   :VersaoModelo)";
            
            // Returns the number of rows the insert affected.
            return DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Altera um registro na tabela <see cref="CacInteresse"/>.
        /// </summary>
        /// <param name="estruturaUpdate">objeto estrutura com os dados a serem alterados e o registro como filtro</param>
        /// <param name="transaction">Transação pai, se existir.</param>
        /// <returns>Retorna o número de registros afetados.</returns>
        public int AlteraCacInteresse(CacInteresseFaaCliEstruturaUpdateModel estruturaUpdate, IDbTransaction transaction = null)
        {


            // Every column is overwritten, including the INTERESSE key itself, while the row is
            // located by :OriginalInteresse. An update can therefore renumber a record. Any column
            // whose new value is null is cleared.
            string sql = @"UPDATE CAC_INTERESSE SET 
                                          INTERESSE = :Interesse,
                                          EMPRESA = :Empresa,
                                          REVENDA = :Revenda,
                                          CONTATO = :Contato,
                                          MODELO = :Modelo,
                                          QTD_PRETENDIDA = :QtdPretendida,
                                          POSSIBILIDADE_FECHAR = :PossibilidadeFechar,
                                          PRETENDIDO_NU = :PretendidoNu,
                                          PLACA_VEI_CLIENTE = :PlacaVeiCliente,
                                          PLACA_VEI_INTERESSE = :PlacaVeiInteresse,
                                          CHASSI = :Chassi,
                                          AVALIACAO = :Avaliacao,
                                          ANO = :Ano,
                                          COR = :Cor,
                                          COMBUSTIVEL = :Combustivel,
                                          APRESENTADO_NU = :ApresentadoNu,
                                          TESTE_DRIVE_NU = :TesteDriveNu,
                                          CATEGORIA_INTERESSE = :CategoriaInteresse,
                                          PRAZO_INTENCAO_COMPRA = :PrazoIntencaoCompra,
                                          FORMA_PAGTO = :FormaPagto,
                                          DTA_TESTE_DRIVE = :DtaTesteDrive,
                                          MODELO_TESTE_DRIVE = :ModeloTesteDrive,
                                          RECEBE_CATALOGO = :RecebeCatalogo,
                                          RECEBE_PROPOSTA_FINANCIAMENTO = :RecebePropostaFinanciamento,
                                          PRAZO_FINANC_ANTERIOR = :PrazoFinancAnterior,
                                          NOVO_PRAZO_FINANC = :NovoPrazoFinanc,
                                          NOVO_VALOR_PARCELAS = :NovoValorParcelas,
                                          NOVA_TAXA_MENSAL = :NovaTaxaMensal,
                                          VAL_CRED_PRE_APROV = :ValCredPreAprov,
                                          DTA_FECHAMENTO = :DtaFechamento,
                                          INTERESSE_SINCRONIZACAO = :InteresseSincronizacao,
                                          PRECO = :Preco,
                                          TIPO_PAGTO = :TipoPagto,
                                          PRAZO_PAGTO = :PrazoPagto,
                                          TAXA = :Taxa,
                                          ICMS = :Icms,
                                          FATURAMENTO = :Faturamento,
                                          SEGUIMENTO = :Seguimento,
                                          TIPO_MOEDA = :TipoMoeda,
                                          DTA_TEST_DRIVE_REA = :DtaTestDriveRea,
                                          MOTIVO_NAO_TESTDRIVE = :MotivoNaoTestdrive,
                                          OBS_TEST_DRIVE = :ObsTestDrive,
                                          MAIOR_UTILIZACAO = :MaiorUtilizacao,
                                          MAIOR_UTILIZACAO_DESC = :MaiorUtilizacaoDesc,
                                          DTA_ENTREVISTA_CONS = :DtaEntrevistaCons,
                                          OPCIONAL_TORRE = :OpcionalTorre,
                                          PRINCIPAIS_ATIVIDADES_RENNOTIA = :PrincipaisAtividadesRennotia,
                                          HOBBIES_GOSTOS_RENNOTIA = :HobbiesGostosRennotia,
                                          PRINCIPAL_USUARIO_RENNOTIA = :PrincipalUsuarioRennotia,
                                          PACOTE = :Pacote,
                                          ACABAMENTO = :Acabamento,
                                          CLIENTE_MARCA = :ClienteMarca,
                                          TIPO_COMPRA = :TipoCompra,
                                          PRINCIPAL_USUARIO = :PrincipalUsuario,
                                          AVALIACAO_USADO = :AvaliacaoUsado,
                                          MOTIVO_COMPRA = :MotivoCompra,
                                          LISTA_ATRIBUTOS = :ListaAtributos,
                                          LISTA_TIPO_PGTO = :ListaTipoPgto,
                                          COR_INTERNA = :CorInterna,
                                          PERIODO_INTERESSE_COMPRA = :PeriodoInteresseCompra,
                                          FAMILIA = :Familia,
                                          MARCA_CLIENTE_ATUAL = :MarcaClienteAtual,
                                          MODELO_VEICULO_ATUAL = :ModeloVeiculoAtual,
                                          CODIGO_MARCA = :CodigoMarca,
                                          CODIGO_MODELO = :CodigoModelo,
                                          VERSAO_MODELO = :VersaoModelo
                                   WHERE
                                          INTERESSE = :OriginalInteresse";


            // The combined model must expose the new values under the plain names and the old key
            // as OriginalInteresse, because the SET and WHERE clauses read those two sets of
            // names.
            CacInteresseFaaCliUpdateModel updateModel = new CacInteresseFaaCliUpdateModel(estruturaUpdate.NovosDadosRegistro, estruturaUpdate.IdentificadorRegistro);
            return DbContext.Execute(sql, updateModel, transaction);
        }


        /// <summary>
        /// Altera dados dep e depcracha na tabela <see cref="CacContato"/>.
        /// </summary>
        /// <param name="registro">Dados para criar o registro.</param>
        /// <param name="transaction">Transação pai, se existir.</param>
        public void AtualizaDepContato(CacInteresseFaaCliModel registro, IDbTransaction transaction = null)
        {
            // Departamento is nullable, as PopulaCamposGravar reads .Value. A null or zero
            // department makes this comparison false, and nothing is updated.
            if (registro.Departamento > 0)
            {
                // The DEPARTAMENTO <> :Departamento condition skips contacts that already hold
                // that department, so only a real change writes a row.
                DbContext.Execute(@"   UPDATE  CAC_CONTATO
                                        SET     DEPARTAMENTO = :Departamento
                                        WHERE   CONTATO = :Contato
                                        AND     EMPRESA = :Empresa
                                        AND     REVENDA = :Revenda
                                        AND     DEPARTAMENTO <> :Departamento",
                                    registro, transaction);
            }
        }

        /// <summary>
        /// Popula e modifica dados do registro informado.
        /// </summary>
        /// <param name="registro">Registro informado para receber alterações.</param>
        public void PopulaCamposGravar(CacInteresseFaaCliModel registro)
        {
            // Brand-specific rule: for "RENNOTIA", DtaEntrevistaCons is restamped whenever the
            // main-use fields differ from what is stored.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(registro.Empresa, registro.Revenda);
            if (gerRevendaModulo.Marca.Equals("RENNOTIA"))
            {
                // Returns 'S' only when the stored row already has the same MAIOR_UTILIZACAO and
                // MAIOR_UTILIZACAO_DESC. When no row matches, the scalar is null and the ?? turns
                // it into "N". A new interest, or stored values that are NULL, also end up as "N",
                // because SQL equality never matches NULL.
                string possuiMaiorUtilizacao = this.DbContext.ObterScalar<string>(@"   SELECT  'S' Igual
                                                        FROM    CAC_INTERESSE
                                                        WHERE   INTERESSE = :Interesse
                                                        AND     MAIOR_UTILIZACAO = :MaiorUtilizacao
                                                        AND     MAIOR_UTILIZACAO_DESC = :MaiorUtilizacaoDesc", registro) ?? "N";

                if (possuiMaiorUtilizacao.Equals("N"))
                {
                    // The interview date is set to the local clock time of this process.
                    registro.DtaEntrevistaCons = DateTime.Now;
                }
            }

            // A missing contact is created first because the post-sale record below and the
            // inserted interest both need registro.Contato. Departamento must have a value here,
            // as .Value is read. The new contact number is written back into the record.
            if (registro.Contato <= 0)
            {
                registro.Contato = new CacContatoModulo().NovoContato("A", "ATENDIMENTO VEICULO", "P", "V", registro.Departamento.Value,
                                                                                        registro.TipoContato, registro.SubTipoContato, registro.Usuario, registro.Usuario,
                                                                                        registro.Cliente, registro.CbFormaContato, registro.CbOrigemTrafego, registro.Empresa,
                                                                                        registro.Revenda, -1, "0", "", "", 0, 0, false, false);
            }

            // For a new interest, the post-sale contact record is written using the contact
            // resolved above, and only then is the next INTERESSE number taken and stored in the
            // record.
            if (registro.Interesse <= 0)
            {
                GravaContatoPosVenda gravaContatoPosVenda = new GravaContatoPosVenda(this.DbContext);
                gravaContatoPosVenda.GravaContatoPV(registro.Empresa, registro.Revenda, registro.Cliente,
                                                        registro.Contato, 0, "T");

                registro.Interesse = funcoesGerais.BuscaProximoNumero(1, 1, "CAC_INTERESSE", "INTERESSE", 1, "", 0);
            }

            // A quantity of zero or below becomes 1. For example, 0 becomes 1, while 3 stays 3.
            registro.QtdPretendida = registro.QtdPretendida <= 0 ? 1 : registro.QtdPretendida;
        }

        /// <summary>
        /// Obtém registro da tabela CAC_INTERESSE de acordo com o INTERESSE informado
        /// </summary>
        public CacInteresseFaaCliModel ObterRegistroCacInteresse(CacInteresseFaaCliBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Loads the full row by key with every column aliased to its property name. The colour
            // is aliased as Cor, so the model can be passed back to CriaCacInteresse or
            // AlteraCacInteresse unchanged.
            string sql = @"SELECT  INTERESSE Interesse,
                                EMPRESA Empresa,
                                REVENDA Revenda,
                                CONTATO Contato,
                                MODELO Modelo,
                                QTD_PRETENDIDA QtdPretendida,
                                POSSIBILIDADE_FECHAR PossibilidadeFechar,
                                PRETENDIDO_NU PretendidoNu,
                                PLACA_VEI_CLIENTE PlacaVeiCliente,
                                PLACA_VEI_INTERESSE PlacaVeiInteresse,
                                CHASSI Chassi,
                                AVALIACAO Avaliacao,
                                ANO Ano,
                                COR Cor,
                                COMBUSTIVEL Combustivel,
                                APRESENTADO_NU ApresentadoNu,
                                TESTE_DRIVE_NU TesteDriveNu,
                                CATEGORIA_INTERESSE CategoriaInteresse,
                                PRAZO_INTENCAO_COMPRA PrazoIntencaoCompra,
                                FORMA_PAGTO FormaPagto,
                                DTA_TESTE_DRIVE DtaTesteDrive,
                                MODELO_TESTE_DRIVE ModeloTesteDrive,
                                RECEBE_CATALOGO RecebeCatalogo,
                                RECEBE_PROPOSTA_FINANCIAMENTO RecebePropostaFinanciamento,
                                PRAZO_FINANC_ANTERIOR PrazoFinancAnterior,
                                NOVO_PRAZO_FINANC NovoPrazoFinanc,
                                NOVO_VALOR_PARCELAS NovoValorParcelas,
                                NOVA_TAXA_MENSAL NovaTaxaMensal,
                                VAL_CRED_PRE_APROV ValCredPreAprov,
                                DTA_FECHAMENTO DtaFechamento,
                                INTERESSE_SINCRONIZACAO InteresseSincronizacao,
                                PRECO Preco,
                                TIPO_PAGTO TipoPagto,
                                PRAZO_PAGTO PrazoPagto,
                                TAXA Taxa,
                                ICMS Icms,
                                FATURAMENTO Faturamento,
                                SEGUIMENTO Seguimento,
                                TIPO_MOEDA TipoMoeda,
                                DTA_TEST_DRIVE_REA DtaTestDriveRea,
                                MOTIVO_NAO_TESTDRIVE MotivoNaoTestdrive,
                                OBS_TEST_DRIVE ObsTestDrive,
                                MAIOR_UTILIZACAO MaiorUtilizacao,
                                MAIOR_UTILIZACAO_DESC MaiorUtilizacaoDesc,
                                DTA_ENTREVISTA_CONS DtaEntrevistaCons,
                                OPCIONAL_TORRE OpcionalTorre,
                                PRINCIPAIS_ATIVIDADES_RENNOTIA PrincipaisAtividadesRennotia,
                                HOBBIES_GOSTOS_RENNOTIA HobbiesGostosRennotia,
                                PRINCIPAL_USUARIO_RENNOTIA PrincipalUsuarioRennotia,
                                PACOTE Pacote,
                                ACABAMENTO Acabamento,
                                CLIENTE_MARCA ClienteMarca,
                                TIPO_COMPRA TipoCompra,
                                PRINCIPAL_USUARIO PrincipalUsuario,
                                AVALIACAO_USADO AvaliacaoUsado,
                                MOTIVO_COMPRA MotivoCompra,
                                LISTA_ATRIBUTOS ListaAtributos,
                                LISTA_TIPO_PGTO ListaTipoPgto,
                                COR_INTERNA CorInterna,
                                PERIODO_INTERESSE_COMPRA PeriodoInteresseCompra,
                                FAMILIA Familia,
                                MARCA_CLIENTE_ATUAL MarcaClienteAtual,
                                MODELO_VEICULO_ATUAL ModeloVeiculoAtual,
                                CODIGO_MARCA CodigoMarca,
                                CODIGO_MODELO CodigoModelo,
                                VERSAO_MODELO VersaoModelo
                        FROM    CAC_INTERESSE 
                        WHERE   INTERESSE = :Interesse";

            // The identifier model supplies :Interesse, and the optional transaction lets the read
            // see the caller's uncommitted changes.
            return DbContext.Obter<CacInteresseFaaCliModel>(sql, identificadorRegistro, transaction);
        }
        #endregion

    }
}
