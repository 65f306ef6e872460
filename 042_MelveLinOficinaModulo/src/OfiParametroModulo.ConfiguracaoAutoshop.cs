/*
 * Reads and writes a branch's workshop settings, kept mostly in one OFI_PARAMETRO row per EMPRESA
 * and REVENDA pair, along with related rows in CAC_PARAMETRO, GER_REVENDA, PEC_PARAMETRO,
 * FRA_PARAMETRO and GER_LAYOUT_DOCUMENTOS. Most readers run one SELECT, map columns to a model
 * through aliases, or turn a one-letter flag into a bool by comparing it with "S". The save path
 * AlterarParametrosConfiguracaoAutoshop runs several UPDATE statements in a fixed order, one after
 * another. It then creates or updates the catalogue row through ManterConfiguracaoCatalogo and
 * rereads the settings so the caller gets the stored values. Several queries build a column name
 * at run time from an enum, a char or a caller string, so any value outside the handled set leaves
 * the statement incomplete.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.Common;

using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.DTO.Geral.Models;
using MelveLin.Geral.Modulos;


using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Tordavo;

using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Peca;
using Newtonsoft.Json;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiParametroModulo : BaseModulo, IOfiParametroModulo
    {
        #region Layout OS 
        /// <summary>
        /// Resolves which GER_LAYOUT_DOCUMENTOS row prints a given document for this branch. The
        /// layout id comes from the branch's print configuration, picked by document type. A
        /// document type without a case below leaves layoutId null, the same as an unconfigured
        /// layout.
        /// </summary>
        public GerLayoutDocumentosModel MetodoModeloLayout(int empresa, int revenda, DocumentosParaEscolhaDoLayoutEnum tipoDocumento, bool exception = false)
        {
            // config holds one nullable layout id per document type: quote, packing list, service
            // order and counter quote.
            var config = ObterConfiguracaoLayoutImpressao(empresa, revenda);
            int? layoutId = null;

            switch (tipoDocumento)
            {
                case DocumentosParaEscolhaDoLayoutEnum.Orcamento:
                    layoutId = config.ModeloLayoutOrcamento;
                    break;
                case DocumentosParaEscolhaDoLayoutEnum.Romaneio:
                    layoutId = config.ModeloLayoutRomaneio;
                    break;
                case DocumentosParaEscolhaDoLayoutEnum.OrdemDeServico:
                    layoutId = config.ModeloLayoutOS;
                    break;
                case DocumentosParaEscolhaDoLayoutEnum.OrcamentoBalcao:
                    layoutId = config.ModeloLayoutOrcamentoBalcao;
                    break;
            }

            // The exception is raised only when the caller asks for it. With exception false and
            // no layout set, the SELECT below still runs, with a null id.
            if (!layoutId.HasValue && exception) 
            {
                // The message shows the document's description and the company.branch pair, for
                // example [1.2], so the user knows which parameter to fill in.
                throw new BeltaroException($"Não existe configuração de Modelo de Layout para o documento {tipoDocumento.ObterDescricao()} na Empresa.Revenda [{empresa}.{revenda}] especificada. Favor adicionar essa informação nos parâmetros de oficina/peças (web).");
            }

            // Column aliases match the GerLayoutDocumentosModel properties, so the row maps
            // straight onto the model.
            string comandoSQL = @"select ID Id, DESCRICAO Descricao, TIPO_DOCUMENTO TipoDocumento, METODO Metodo from GER_LAYOUT_DOCUMENTOS WHERE ID = :codigoId ";

            return DbContext.Obter<GerLayoutDocumentosModel>(comandoSQL, new
            {
                codigoId = layoutId
            });
        }

        /// <summary>
        /// Lists every layout registered for one document type, so a screen can offer the layouts
        /// that a branch may choose from.
        /// </summary>
        public List<GerLayoutDocumentosModel> ObterListaModelosLayout(DocumentosParaEscolhaDoLayoutEnum tipoDocumento)
        {
            string comando = @"select ID Id, DESCRICAO Descricao, TIPO_DOCUMENTO TipoDocumento, METODO Metodo from GER_LAYOUT_DOCUMENTOS WHERE TIPO_DOCUMENTO = :tipoDocumento ";

            return DbContext.ObterLista<GerLayoutDocumentosModel>(comando, new
            {
                tipoDocumento
            });
        }

        /// <summary>
        /// Writes a layout id into one OFI_PARAMETRO column, named by the caller, for a single
        /// company and branch.
        /// </summary>
        public void AlterarLayoutImpressao(int empresa, int revenda, int id, string campo)
        {
            // A column name cannot be bound as a parameter, so campo must look like a plain
            // identifier: a letter or underscore, then letters, digits or underscores.
            // "MODELO_LAYOUT_OS" passes, while "A B" or "X;Y" throw, and a null campo becomes ""
            // and also throws.
            if (!Regex.IsMatch(campo ?? string.Empty, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Campo inválido.", nameof(campo));

            // Only the checked column name is concatenated into the statement. The new id and the
            // row keys are still bound as parameters.
            string comando = @" UPDATE OFI_PARAMETRO SET " + campo +  " = :id WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            DbContext.Obter<OfiParametrosImpressaoLayoutModel>(comando, new
            {
                id, empresa, revenda
            });

        }

        #endregion
        /// <summary>
        /// Reads the flag that AlterarParametrosConfiguracaoAutoshop saves as
        /// VerificaClienteFatAlterado. Only the char 'S' yields true, and any other stored letter
        /// yields false.
        /// </summary>
        public bool BuscaVerificaClienteFatAlterado(int Empresa, int Revenda)
        {
            string comando = "SELECT VERIFICA_CLIENTE_FAT_ALTERADO FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa and REVENDA = :Revenda";

            return DbContext.ObterScalar<Char>(comando, new { Empresa, Revenda }) == 'S';
        }

        #region Oficina Configurado

        /// <summary>
        /// Saves the Autoshop settings screen: the OFI_PARAMETRO columns that ObterParametrosConfiguracaoAutoshop
        /// reads (texts, defaults of the simplified vehicle sheet, service types, flags and print layouts), the
        /// placeholder customer (CAC_PARAMETRO), the GER_REVENDA settings (Topmotive address and login, approvals)
        /// and, when sent, the parts-catalogue settings. Returns the settings as saved, with the user's permissions.
        /// </summary>
        public OfiRetornoConfiguracaoParametrosAutoshopModel AlterarParametrosConfiguracaoAutoshop(OfiParametroConfiguradoAutoshopModel parametros, int usuario)
        {
            // A single UPDATE writes every OFI_PARAMETRO column on the Autoshop screen. Each :Name
            // is bound to the property of the same name on parametros, so renaming a model
            // property means changing the matching placeholder too.
            string comando = @"UPDATE OFI_PARAMETRO SET
                                      TEXTO_RODAPE_OS = :TextoRodapeOs,
                                      OBS_ORCAMENTO = :ObsOrcamento,
                                      OBS_ATENDIMENTO = :ObsAtendimento,
                                      AUTOSHOP_MECANICO_PADRAO = :MecanicoPadraoAutoshop,
                                      TIPO_SERVICO_AUTOSHOP = :CodigoServicoAutoshop,
                                      TIPO_SERVICO_AUTOSHOP_INT = :TipoServicoOsInterna,
                                      TIPO_SERVICO_AUTOSHOP_GAR = :TipoServicoOsGarantia,
                                      FICHA_SIMPLIFICADA_CAT_VEI = :CategoriaVeiculo,
                                      FICHA_SIMPLIFICADA_COMB = :TipoCombustivel,
                                      FICHA_SIMPLIFICADA_MODELO = :ModeloSimplificado,
                                      FICHA_SIMPLIFICADA_COR = :CorSimplificada,
                                      VERIFICA_CLIENTE_FAT_ALTERADO = :VerificaClienteFatAlterado,
                                      AUTOSHOP_MECANICO_REQUERIDO = :AutoShopMecanicoRequerido,
                                      AUTOSHOP_ESTOQUE_ZERO = :AutoshopEstoqueZero,
                                      AUTOSHOP_TITULO_DOC = :AutoShopTituloDocumento,
                                      AUTOSHOP_ORIG_TRAF_OBRIG = :AutoShopOrigemTrafegoObrigatorio,
                                      AUTOSHOP_SAUDACAO_WHATSAPP = :AutoShopSaudacaoWhatsApp,
                                      AUTOSHOP_CICLO_VIDA_WHATSAPP = :AutoShopCicloVidaWhatsApp,
                                      PERMITE_DATA_RETROATIVA_AGENDA = :PermiteDataRetroativaAgenda,
                                      AUTOSHOP_APROVACAO_PECA = :AutoshopAprovacaoPeca,
                                      UTILIZA_NOME_FANTASIA = :UtilizaNomeFantasia,
                                      TERMO_PADRAO_DEFAULT = :TermoPadraoDefault,
                                      MODELO_LAYOUT_ORCAMENTO = :ModeloLayoutOrcamento,
                                      MODELO_LAYOUT_ROMANEIO = :ModeloLayoutRomaneio,
                                      MODELO_LAYOUT_OS = :ModeloLayoutOS
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda";

            // The same model object supplies both the new values and the Empresa/Revenda keys, so
            // the keys sent from the screen pick the row to change.
            DbContext.Execute(comando, parametros);

            // The placeholder customer code is stored per branch in CAC_PARAMETRO, apart from the
            // workshop parameters, and uses the same keys.
            DbContext.Execute("UPDATE CAC_PARAMETRO SET CLIENTE_NAO_IDENTIFICADO = :CodigoClienteNaoIdentificado WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", parametros);

            // The GER_REVENDA columns are written by separate statements, one column each. A later
            // failure leaves the earlier updates already run.
            AlterarConfiguracaoGerRevenda(parametros);
            // The login object is serialized to JSON and stored as text. When it is null the
            // statement is skipped, so the stored login stays as it was instead of being cleared.
            if (parametros.LoginTopmotive != null)
            {
                AlterarConfiguracaoGerRevendaLoginTopmotive(parametros.Empresa, parametros.Revenda, JsonConvert.SerializeObject(parametros.LoginTopmotive));
            }
            AlterarConfiguracaoGerRevendaServicoAlerta(parametros);
            AlterarConfiguracaoGerRevendaProdutoAlerta(parametros);
            AlterarConfigracaoGerRevendaSubirAprovacoes(parametros);

            // Catalogue settings are optional in the request. Without them the FRA_PARAMETRO row
            // is not touched.
            if (parametros.Catalogo != null)
            {
                ManterConfiguracaoCatalogo(parametros.Catalogo, parametros.Empresa, parametros.Revenda);
            }

            // The settings are read back from the database after all the writes. The response
            // therefore reflects what was stored rather than echoing the request.
            return new OfiRetornoConfiguracaoParametrosAutoshopModel
            {
                Parametros = ObterParametrosConfiguracaoAutoshop(parametros.Empresa, parametros.Revenda, usuario),
                MensagemSucesso = "Parâmetros alterados com sucesso!"
            };
        }

        /// <summary>
        /// Like the three GER_REVENDA helpers below, this writes one column for the company and
        /// branch taken from the model.
        /// </summary>
        private void AlterarConfiguracaoGerRevenda(OfiParametroConfiguradoAutoshopModel parametros)
        {
            string comando = @"UPDATE GER_REVENDA SET URL_TOPMOTIVE = :UrlTopmotive WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ";

            DbContext.Execute(comando, parametros);
        }

        private void AlterarConfigracaoGerRevendaSubirAprovacoes(OfiParametroConfiguradoAutoshopModel parametros)
        {
            string comando = "UPDATE GER_REVENDA SET SUBIR_APROVACOES = :SubirAprovacoes WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            DbContext.Execute(comando, parametros);
        }

        private void AlterarConfiguracaoGerRevendaServicoAlerta(OfiParametroConfiguradoAutoshopModel parametros)
        {
            string comando = @"UPDATE GER_REVENDA SET APROVACAO_NOVO_SERVICO = :AprovacaoNovoServico WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ";

            DbContext.Execute(comando, parametros);
        }


        /// <summary>
        /// parLoginTopmotive is the JSON text made by the caller. It is stored as one column value
        /// and is not parsed here.
        /// </summary>
        private void AlterarConfiguracaoGerRevendaLoginTopmotive(int empresa, int revenda, String parLoginTopmotive)
        {
            string comando = @"UPDATE GER_REVENDA SET PAR_LOGIN_TOPMOTIVE = :parLoginTopmotive WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            DbContext.Execute(comando, new
            {
                empresa,
                revenda,
                parLoginTopmotive
            });
        }

        private void AlterarConfiguracaoGerRevendaProdutoAlerta(OfiParametroConfiguradoAutoshopModel parametros)
        {
            string comando = @"UPDATE GER_REVENDA SET APROVACAO_NOVO_PRODUTO = :AprovacaoNovoProduto WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ";
            DbContext.Execute(comando, parametros);
        }

        #endregion    

        #region Categoria Padrão OS
        /// <summary>
        /// Reads the default category for each service-order type: external, internal, branch and
        /// warranty. The int keys are placed straight into the SQL text, so no bind parameters are
        /// used.
        /// </summary>
        public PadroesCategoriaModel GetPadroesCategoria(int empresa, int revenda)
        {
            string comandoSQL = $@"
                         select CATEGORIA_PADRAO_OS_EXT PadraoExt, 
                                CATEGORIA_PADRAO_OS_INT PadraoInt, 
                                CATEGORIA_PADRAO_OS_REV PadraoRev, 
                                CATEGORIA_PADRAO_OS_GAR PadraoGar 
                           from OFI_PARAMETRO 
                         where EMPRESA = {empresa}
                           and REVENDA = {revenda}
                        ";

            return Conexao.GetInstance().Obter<PadroesCategoriaModel>(comandoSQL, false);
        }
        #endregion

        #region Comlink

        /// <summary>
        /// Stores the serialized Comlink settings in PEC_PARAMETRO for one company and branch,
        /// bound as parameters.
        /// </summary>
        private void AlterarConfiguracaoComlink(Int32 empresa, Int32 revenda, String parComlink)
        {
            string comando = @"UPDATE PEC_PARAMETRO SET PAR_COMLINK = :parComlink WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            DbContext.Execute(comando, new
            {
                empresa, revenda, parComlink
            });
        }

        #endregion

        #region Catalogo Técnico - Tordavo

        /// <summary>
        /// Creates or updates the single FRA_PARAMETRO row for a branch. The key already stored for
        /// empresa/revenda wins over the id carried by the model. For example, stored id 7 with a
        /// model id of null gives IdFraParam 7 and an UPDATE, while no stored row and a null model
        /// id gives an INSERT.
        /// </summary>
        private void ManterConfiguracaoCatalogo(CatalogoParametroModel registro, Int32 empresa, Int32 revenda)
        {
            string comandoSearchPk = @"select ID_FRA_PARAM from FRA_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda ";

            var idFraParam = DbContext.ObterScalar<int?>(comandoSearchPk, new
            {
                empresa,
                revenda
            });

            // When no row exists the scalar is null, and a lifted comparison null > 0 is false, so
            // the model's own id is kept.
            if (idFraParam > 0)
            {
                if (registro.IdFraParam != idFraParam)
                {
                    registro.IdFraParam = (int)idFraParam;
                }
            }

            // The branch passed in always overwrites the model's keys, so the row is written for
            // the branch being saved.
            registro.Empresa = empresa;
            registro.Revenda = revenda;

            // GetValueOrDefault turns a null id into 0, so both null and non-positive ids lead to
            // a new row.
            if (registro.IdFraParam.GetValueOrDefault() <= 0)
            {
                CriaRegistroCatalogo(registro);
            }
            else
            {
                AlterarConfiguracaoCatalogo(registro);
            }
        }

        /// <summary>
        /// Updates the row chosen by IdFraParam. EMPRESA and REVENDA are rewritten from the model
        /// as well, which moves the row if the keys differ.
        /// </summary>
        public void AlterarConfiguracaoCatalogo(CatalogoParametroModel registro)
        {
            string comando = @"UPDATE FRA_PARAMETRO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ATIVO = :Ativo,
						MERCADOID = :Mercadoid,
						GRANT_TYPE = :GrantType,
						CLIENT_ID = :ClientId,
						CLIENT_SECRET = :ClientSecret,
						AZURE_FUNCTIONS_URL = :AzureFunctionsUrl,
						AZURE_FUNCTIONS_KEY = :AzureFunctionsKey,
						PAGE_SIZE_CONSULTA_API = :PageSizeConsultaApi,
						ESPECIFICACAOID_NCM = :EspecificacaoIdNcm,
						ESPECIFICACAOID_EAN = :EspecificacaoIdEan,
						PECA_MARCA = :PecaMarca,
						PECA_GRUPO = :PecaGrupo,
						PECA_CATEGORIA = :PecaCategoria,
						PECA_GRUPO_DESCONTO = :PecaGrupoDesconto,
						PECA_DESCRICAO = :PecaDescricao,
						PECA_PRECO = :PecaPreco,
						PECA_QTD = :PecaQtd,
						PECA_PESO = :PecaPeso,
						PECA_CODIGO_TRIBUTACAO_E = :PecaCodigoTributacaoE,
						PECA_CODIGO_TRIBUTACAO_S = :PecaCodigoTributacaoS,
						PEC_COD_SEGMENTO_NCM = :PecCodSegmentoNcm,
						GRANT_TYPE_V1 = :GrantTypeV1,
						CLIENT_ID_V1 = :ClientIdV1,
						CLIENT_SECRET_V1 = :ClientSecretV1,
                        MARCA_PADRAO = :MarcaPadrao,
                        GRUPO_PADRAO = :GrupoPadrao

					WHERE ID_FRA_PARAM = :IdFraParam ";

            DbContext.Execute(comando, registro);
        }

        /// <summary>
        /// Inserts a catalogue row. Its key is not chosen by the caller but taken from the next
        /// free number, and it is written back into the model.
        /// </summary>
        public void CriaRegistroCatalogo(CatalogoParametroModel registro)
        {
            string comando = @"INSERT INTO FRA_PARAMETRO (
						ID_FRA_PARAM,
						EMPRESA,
						REVENDA,
						ATIVO,
						MERCADOID,
						GRANT_TYPE,
						CLIENT_ID,
						CLIENT_SECRET,
						AZURE_FUNCTIONS_URL,
						AZURE_FUNCTIONS_KEY,
						PAGE_SIZE_CONSULTA_API,
						ESPECIFICACAOID_NCM,
						ESPECIFICACAOID_EAN,
						PECA_MARCA,
						PECA_GRUPO,
						PECA_CATEGORIA,
						PECA_GRUPO_DESCONTO,
						PECA_DESCRICAO,
						PECA_PRECO,
						PECA_QTD,
						PECA_PESO,
						PECA_CODIGO_TRIBUTACAO_E,
						PECA_CODIGO_TRIBUTACAO_S,
						PEC_COD_SEGMENTO_NCM,
						GRANT_TYPE_V1,
						CLIENT_ID_V1,
						CLIENT_SECRET_V1,
                        MARCA_PADRAO,
                        GRUPO_PADRAO)
					VALUES (
						:IdFraParam,
						:Empresa,
						:Revenda,
						:Ativo,
						:Mercadoid,
						:GrantType,
						:ClientId,
						:ClientSecret,
						:AzureFunctionsUrl,
						:AzureFunctionsKey,
						:PageSizeConsultaApi,
						:EspecificacaoIdNcm,
						:EspecificacaoIdEan,
						:PecaMarca,
						:PecaGrupo,
						:PecaCategoria,
						:PecaGrupoDesconto,
						:PecaDescricao,
						:PecaPreco,
						:PecaQtd,
						:PecaPeso,
						:PecaCodigoTributacaoE,
						:PecaCodigoTributacaoS,
						:PecCodSegmentoNcm,
						:GrantTypeV1,
						:ClientIdV1,
						:ClientSecretV1,
                        :MarcaPadrao,
                        :GrupoPadrao)";

            // The id must be set on registro before Execute, because :IdFraParam binds from the
            // model. After the call the caller's object also carries the new key.
            int codigo = new FuncoesGerais().BuscaProximoNumero("FRA_PARAMETRO", "ID_FRA_PARAM", 1);
            registro.IdFraParam = codigo;

            DbContext.Execute(comando, registro);
        }

        #endregion

        #region Parametros

        /// <summary>
        /// Obtêm configuração do parâmetro de permitir negociação de Descontar por conta em um orçamento, a partir de Nro de Empresa e Nro Revenda.
        /// </summary>
        /// <param name="empresa">Nro empresa da configuração procurada</param>
        /// <param name="revenda">Nro revenda da configuração procurada</param>
        /// <returns>Retorna a configuração do parâmetro relativo à Nro Empresa e Nro Revenda</returns>
        public PermiteNegociacaoParametroModel ObterPermiteNegociacaoParametros(int empresa, int revenda)
        {
            // The columns have no aliases, so the model is filled from the raw column names. The
            // int keys are placed straight into the SQL text.
            string comandoSQL = $@"Select PERMITE_NEGOCIAR_INT,
                                        PERMITE_NEGOCIAR_EXT,
                                        PERMITE_NEGOCIAR_GAR,
                                        PERMITE_NEGOCIAR_REV
                                 From OFI_PARAMETRO
                                 Where EMPRESA = {empresa}
                                    and REVENDA = {revenda}";

            return Conexao.GetInstance().Obter<PermiteNegociacaoParametroModel>(comandoSQL, true);
        }

        /// <summary>
        /// Obtêm configuração do parâmetro de transações a partir de Nro de Empresa e Nro Revenda.
        /// </summary>
        /// <param name="empresa">Nro empresa da configuração procurada</param>
        /// <param name="revenda">Nro revenda da configuração procurada</param>
        /// <returns>Retorna a configuração do parâmetro relativo à Nro Empresa e Nro Revenda</returns>
        public TipoTransacaoParametroModel ObterTipoTransacaoParametros(int empresa, int revenda, IDbTransaction dbTransaction = null)
        {
            // The optional transaction lets this read run inside a caller's open transaction, so
            // it sees that transaction's uncommitted writes.
            string comandoSQL = $@"Select TIPO_TRANSACAO_INT TipoTransacaoInterna,
                                        TIPO_TRANSACAO_EXT TipoTransacaoExterna,
                                        TIPO_TRANSACAO_GAR TipoTransacaoGarantia,
                                        TIPO_TRANSACAO_EXT_PECAS TipoTransacaoExtPecas,
                                        TIPO_TRANSACAO_GAR_PECAS TipoTransacaoGarPecas
                                 From OFI_PARAMETRO
                                 Where EMPRESA = {empresa}
                                    and REVENDA = {revenda}";

            return DbContext.Obter<TipoTransacaoParametroModel>(comandoSQL, true, dbTransaction);
        }

        /// <summary>
        /// Obtém os tipo de transação dos serviços no Orçamento a partir da Empresa, Revenda e tipo do serviço (Interno.Externo)
        /// </summary>
        public String ObterTipoTransacaoParametros(int empresa, int revenda, TipoServicoOficinaEnum tipoServico)
        {
            // This overload reads without a transaction, even when its caller has one open.
            var tipoTransacao = this.ObterTipoTransacaoParametros(empresa, revenda);

            // Interna maps to the internal transaction type. Garantia maps to the warranty type
            // unless that is null, and then falls back to external. Any other type maps to
            // external, so Garantia with no warranty type set returns TipoTransacaoExterna.
            return tipoServico == TipoServicoOficinaEnum.Interna ? tipoTransacao.TipoTransacaoInterna
                : tipoServico == TipoServicoOficinaEnum.Garantia && tipoTransacao.TipoTransacaoGarantia != null
                ? tipoTransacao.TipoTransacaoGarantia : tipoTransacao.TipoTransacaoExterna;
        }

        /// <summary>
        /// Obtêm a informação para obrigatoriedade da escolha do mecânico no orçamento a partir da Empresa e Revenda.
        /// </summary>
        /// <param name="pEmpresa">Código da Empresa</param>
        /// <param name="pRevenda">Código da Revenda</param>
        /// <returns>Retorna booleano informando se a obrigatoriedade da escolha do mecânico no orçamento está ativa ou inativa. A informação está localizada nos parâmetros de oficina sob a rubrica "Obrigar Mecânico no Orçamento".</returns>
        public bool isObrigaMecanicoOrcamento(int pEmpresa, int pRevenda)
        {
            string comando = @"Select OBRIGAR_MECANICO_ORCAMENTO From OFI_PARAMETRO Where EMPRESA = :Empresa AND REVENDA = :Revenda";
            // Only "S" gives true, so a null column or "N" means the mechanic is not required.
            return DbContext.ObterScalar<String>(comando, new { Empresa = pEmpresa, Revenda = pRevenda }) == "S";
        }

        /// <summary>
        /// Obtêm Verificação se a configuração para considerar a Data de abertura para a Primeira venda no Check-List foi marcada. Esta configuração se encontra em parâmetros de oficina/peças
        /// no campo [Obriga Data Primeira Venda]
        /// </summary>
        /// <param name="empresa">Nro da empresa pesquisada</param>
        /// <param name="revenda">Nro da revenda pesquisada</param>
        /// <returns>Retorna Se o campo marcado na configuração estiver em "S", retorna verdadeiro, caso contrário "N" retorna falso.</returns>
        public bool isObrigaDtaPrimeiraVenda(int empresa, int revenda)
        {
            // The keys are placed straight into the SQL text. A null or any value other than "S"
            // gives false.
            return DbContext
                .ExecuteScalar<string>($@"Select OBRIGA_DTA_PRIMEIRA_VENDA From OFI_PARAMETRO Where EMPRESA = {empresa} AND REVENDA = {revenda}")== "S";
        }

        public bool ObrigaInformarPrioridadeOficina(int empresa, int revenda)
        {
            // A null column is read as 'N' through GetValueOrDefault, so an unset flag means
            // priority is not required.
            return DbContext
                    .ExecuteScalar<Char?>(@"Select INFORMAR_PRIORIDADE_OFICINA From OFI_PARAMETRO Where EMPRESA = :empresa AND REVENDA = :revenda",
                    new { empresa, revenda }).GetValueOrDefault('N')
                == 'S';
        }


        #region SelectTipoServico

        /// <summary>
        /// Builds a single-choice picker over the service types of one company, branch and
        /// service-order type. It runs the query and returns the filled picker.
        /// </summary>
        public SelRegistro SelregistroTipoServicoOS(SelRegistroTipoServico pFiltro)
        {
            StringBuilder comandoSql = new StringBuilder();

            comandoSql.Append(@"SELECT OTS.TIPO_SERVICO Codigo, OTS.DES_TIPO_SERVICO Descricao, ");
            // The CASE turns the one-letter valuation code into a label. A letter outside P, G, M
            // and R gives a NULL label.
            comandoSql.Append(@"CASE WHEN OTS.VALORIZACAO = 'P' THEN 'Preço Público' WHEN OTS.VALORIZACAO = 'G' ");
            comandoSql.Append(@"THEN 'Preço de Garantia' WHEN OTS.VALORIZACAO = 'M' THEN 'Custo Médio' WHEN OTS.VALORIZACAO = 'R' THEN 'Custo de Reposição' END AS Valorizacao ");
            comandoSql.Append(@"FROM OFI_TIPO_SERVICO OTS ");
            // TipoOs is placed inside a quoted SQL literal, so each single quote is doubled first.
            // For example, A'B becomes 'A''B'. A null TipoOs gives an empty literal.
            comandoSql.Append($"WHERE OTS.EMPRESA = {pFiltro.Empresa} AND OTS.REVENDA = {pFiltro.Revenda} AND OTS.TIPO_SERVICO_OS = '{Convert.ToString(pFiltro.TipoOs)?.Replace("'", "''")}' ");

            // The column titles must match the query aliases in order. fCampoChave and
            // fCampoDescricao name the key and label columns among them, and fSelecionados carries
            // the caller's current choice.
            var sr = new SelRegistro
            {
                fCampoChave = "Código",
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Código", "Descrição", "Valorização"},
                fCommandText = comandoSql.ToString(),
                fMultiplaEscolha = false,
                fCampoDescricao = "Descrição",
                fSelecionados = pFiltro.Selecionados
            };
            // The query runs here, so the caller gets the picker after it has run the command.
            sr.execute();

            return sr;
        }

        #endregion

        #region Motivo Bloqueio

        /// <summary>
        /// Returns the block reason configured for added time, read as an int for the given company
        /// and branch.
        /// </summary>
        public int RetornaMotivoBloqueio(int CodigoEmpresa, int CodigoRevenda)
        {
            string comando = @"select MOTIVO_BLOQUEIO_TEMPO_ADIC
                              from OFI_PARAMETRO
                             where EMPRESA = :CodigoEmpresa
                               and REVENDA = :CodigoRevenda ";

            return DbContext.ExecuteScalar<int>(comando, new
            {
                CodigoEmpresa, CodigoRevenda
            });
        }

        #endregion

        #region Impressão NF Veiculos OS

        /// <summary>
        /// Builds the head of the SELECT for entry invoices. The person type picks the PJ or PF
        /// print column, and out-of-state picks the _FE set of transaction, tax, CFOP and payment
        /// columns. Every variant yields the same aliases, so one model fits all four.
        /// </summary>
        private String getSelectImpressaoNFEntradaVeiculoOS(Boolean pPessoaJuridica, Boolean pForaEstado)
        {
            return $@"Select    {(pPessoaJuridica ? "NF_VEICULOS_OS_ENTRADA_PJ" : "NF_VEICULOS_OS_ENTRADA_PF")} ImprimeBD,
                                {(pForaEstado ? @"
                                    TIPO_TRANSACAO_NFEV_FE TipoTransacao,
                                    CODIGO_TRIBUTACAO_NFEV_FE CodigoTributacao,
                                    CODIGO_CFOP_NFEV_FE CodigoFiscal,
                                    COND_PAGTO_NFEV_FE CondicaoPagamento" :
                                @"
                                    TIPO_TRANSACAO_NFEV TipoTransacao,
                                    CODIGO_TRIBUTACAO_NFEV CodigoTributacao,
                                    CODIGO_CFOP_NFEV CodigoFiscal,
                                    COND_PAGTO_NFEV CondicaoPagamento")}";
        }

        /// <summary>
        /// This is the exit-invoice twin of the entry builder, using the NFSV columns in place of
        /// the NFEV ones.
        /// </summary>
        private String getSelectImpressaoNFSaidaVeiculoOS(Boolean pPessoaJuridica, Boolean pForaEstado)
        {
            return $@"Select    {(pPessoaJuridica ? "NF_VEICULOS_OS_SAIDA_PJ" : "NF_VEICULOS_OS_SAIDA_PF")} ImprimeBD,
                                {(pForaEstado ? @"
                                    TIPO_TRANSACAO_NFSV_FE TipoTransacao,
                                    CODIGO_TRIBUTACAO_NFSV_FE CodigoTributacao,
                                    CODIGO_CFOP_NFSV_FE CodigoFiscal,
                                    COND_PAGTO_NFSV_FE CondicaoPagamento" :
                                @"
                                    TIPO_TRANSACAO_NFSV TipoTransacao,
                                    CODIGO_TRIBUTACAO_NFSV CodigoTributacao,
                                    CODIGO_CFOP_NFSV CodigoFiscal,
                                    COND_PAGTO_NFSV CondicaoPagamento")}";
        }

        public ImpressaoNFVeiculosOSModel ObterImpressaoNFVeiculosOS(Int32 pEmpresa, Int32 pRevenda, Boolean pEntrada, Boolean pPessoaJuridica, Boolean pForaEstado)
        {
            // Entry or exit picks the builder, and the text below is appended to the column list
            // that the builder returns.
            String comandoSQL = (pEntrada) ? getSelectImpressaoNFEntradaVeiculoOS(pPessoaJuridica, pForaEstado) : getSelectImpressaoNFSaidaVeiculoOS(pPessoaJuridica, pForaEstado);
            // The leading comma continues the column list after CondicaoPagamento. For example, an
            // exit for an in-state individual reads NF_VEICULOS_OS_SAIDA_PF, the NFSV columns and
            // IMP_NF_VEICULOS_OS, from the company and branch row.
            comandoSQL += $@", 
                            {((pPessoaJuridica) ? " IMP_NF_VEICULOS_OS_PJ " : " IMP_NF_VEICULOS_OS ")} ImpressaoNFVeiculosOSBD,
                            GERA_NUMERACAO_NFOS GeraNumeracaoNfOs
                            From OFI_PARAMETRO
                            Where EMPRESA = {pEmpresa}
                                and REVENDA = {pRevenda}";

            return DbContext.Obter<ImpressaoNFVeiculosOSModel>(comandoSQL);
        }

        /// <summary>
        /// Decides whether a vehicle invoice is printed for a service order, based on this
        /// customer's person type and state.
        /// </summary>
        public Boolean ImprimeNFVeiculoOS(Int32 pEmpresa, Int32 pRevenda, Int32 pCliente, Boolean pEntrada)
        {
            var clienteModulo = new FatClienteModulo();

            Boolean pPessoaJuridica = TipoPessoaEnum.Juridica.Equals(clienteModulo.ObterTipoPessoa(pCliente));
            // The customer counts as out of state when their UF differs from the branch's UF.
            Boolean pForaEstado = clienteModulo.ObterUf(pCliente) != GerRevendaModulo.GetUF(pEmpresa, pRevenda);

            ImpressaoNFVeiculosOSModel impNFVeiculoOsModel = ObterImpressaoNFVeiculosOS(pEmpresa, pRevenda, pEntrada, pPessoaJuridica, pForaEstado);

            // Both conditions must hold: the Imprime flag must be set, and the print mode must be
            // something other than Nao.
            return impNFVeiculoOsModel.Imprime && !ImpressaoNFVeiculoOSEnum.Nao.Equals(impNFVeiculoOsModel.ImpressaoNFVeiculos);
        }
        #endregion

        #region AlertaCq

        /// <summary>
        /// Picks the OFI_PARAMETRO column that lists the users to alert for one quality-check
        /// event, and returns those users.
        /// </summary>
        public String[] ObterUsuariosAlertaCQ(IncluirAlertaModel parametros, IDbTransaction transaction = null)
        {
            string campoAlerta = "";

            // An alert type without a case leaves campoAlerta empty. That produces "select  from",
            // which the database rejects.
            switch (parametros.TipoAlerta)
            {
                case TipoAlerta.AjusteFeito:
                    campoAlerta = "USU_ALERTA_CQ_RESPONSAVEL";
                    break;

                case TipoAlerta.Andamento:
                    campoAlerta = "USU_ALERTA_CQ_ANDAMENTO";
                    break;

                case TipoAlerta.Conclusao:
                    campoAlerta = "USU_ALERTA_CQ_CONCLUIDO";
                    break;

                case TipoAlerta.NaoConformidade:
                    campoAlerta = "USU_ALERTA_CQ_NOK";
                    break;
            }
            String comandoSQL = @"
                        select " + campoAlerta + @"
                          from OFI_PARAMETRO
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                        ";

            // A null column for this company and branch gives no recipients. A stored list "a,b"
            // gives ["a", "b"]; entries are not trimmed, so "a, b" gives ["a", " b"].
            return DbContext.ObterScalar<String>(comandoSQL, new { parametros.Empresa, parametros.Revenda },transaction)?.Split(",") ?? Array.Empty<String>();
        }

        #endregion

        /// <summary>
        /// Returns the number of days a quote stays valid for this company and branch.
        /// </summary>
        public int ObterDiasValidadeOrcamento(int pEmpresa, int pRevenda)
        {
            string comando = @"Select NRO_DIAS_ORCAMENTO From OFI_PARAMETRO Where EMPRESA = :Empresa AND REVENDA = :Revenda";
            return DbContext.ObterScalar<int>(comando, new { Empresa = pEmpresa, Revenda = pRevenda });
        }

        /// <summary>
        /// Returns the default policy code. The optional transaction lets the read join a caller's
        /// open transaction.
        /// </summary>
        public int ObterPoliticaPadrao(int pEmpresa, int pRevenda, IDbTransaction transaction = null)
        {
            string comando = @"Select POLITICA_PADRAO From OFI_PARAMETRO Where EMPRESA = :Empresa AND REVENDA = :Revenda";
            return DbContext.ObterScalar<int>(comando, new { Empresa = pEmpresa, Revenda = pRevenda }, transaction);
        }

        /// <summary>
        /// Reads the three service-intake flags in one query. The aliases match the model
        /// properties.
        /// </summary>
        public AtendimentoOfiParametroModel ObterParametrosAtendimento(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string comandoSQL = @"Select TIPO_SERVICO_UNICO TipoServicoUnico, 
                                INFORMAR_LOCAL_SERVICO InformarLocalServico, 
                                CONSIDERAR_SERVICO_TORRE ConsiderarServicoTorre
                           from OFI_PARAMETRO WHERE EMPRESA = :empresa and REVENDA = :revenda";

            return DbContext.Obter<AtendimentoOfiParametroModel>(comandoSQL, new { empresa, revenda }, transaction);
        }

        public bool bloquearOrcamentoNaoAprovado(int empresa, int revenda, char tipoServico, IDbTransaction transaction = null)
        {
            string tipo = "";
            // Letters F and H return false at once, without a query, because they have no block
            // column.
            switch (tipoServico)
            {
                case 'E': tipo = "BLOQUEAR_SEM_ORCAMENTO_EXT"; break;    //ORÇAMENTO EXTERNO
                case 'I': tipo = "BLOQUEAR_SEM_ORCAMENTO_INT"; break;    //ORÇAMENTO INTERNO
                case 'G': tipo = "BLOQUEAR_SEM_ORCAMENTO_GAR"; break;    //ORCAMENTO GARANTIA (FÁBRICA)
                case 'R': tipo = "BLOQUEAR_SEM_ORCAMENTO_REV"; break;    //O. REVENDA
                case 'F': return false;    //PÓS-VENDA
                case 'H': return false;    //ORCAMENTO INTERNO - AUSENTE TABELA
            }

            // tipo stays empty for any other letter, which leaves the SELECT without
            // a column, so the database rejects the statement.
            string comandoSQL = "Select " + tipo + @" from OFI_PARAMETRO
                             where EMPRESA = :empresa
                               and REVENDA = :revenda";

            // Only "S" blocks. A null column or "N" lets the service order go on without an
            // approved quote.
            return DbContext.ObterScalar<string>(comandoSQL, new { empresa, revenda }, transaction) == "S";
        }

        public Boolean LancarServicoComQtdeZerada(Int32 pEmpresa, Int32 pRevenda, IDbTransaction transaction = null)
        {
            string comando = @"Select SERVICO_QTD_ZERADA from OFI_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";
            // Only "S" allows services with zero quantity. A null column counts as not allowed.
            return DbContext.ObterScalar<string>(comando, new { Empresa = pEmpresa, Revenda = pRevenda }, transaction) == "S";
        }

        public bool GeraOSGarantiaPorSolicitacao(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            string comando = "SELECT GERA_OS_GARANTIA_SOLICITACAO FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            // Only 'S' turns this on. A null column or 'N' gives false.
            return DbContext.ObterScalar<char?>(comando, new { Empresa, Revenda }, transaction) == 'S';
        }
        #endregion  
    }
}
