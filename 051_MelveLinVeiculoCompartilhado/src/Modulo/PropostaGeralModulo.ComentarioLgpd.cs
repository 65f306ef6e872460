/*
 * Answers a vehicle proposal screen's needs by reading and writing rows of VEI_PROPOSTA and
 * FAT_CLIENTE through DbContext. It works out which screen controls a user may see from permission
 * checks and dealer settings, reads and updates a proposal's comment text, and keeps the
 * proposal's LGPD contact consents in step with the client's. Consent reads take the proposal's
 * values first and fall back to the client's. A picker lists a contact's proposals for spotting
 * duplicates.
 */
using System;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class PropostaGeralModulo : BaseModulo
    {
        #region Consulta - Input Visíveis
        public ObterInputVisiveisModel ObterInputVisiveisConsultaProposta(ObterInputVisiveisConsultaPropostaRequest request)
        {
            ObterInputVisiveisModel obterInputVisiveisModel = new ObterInputVisiveisModel();
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);

            // A single permission check drives both the grid PDF and report PDF buttons, so they
            // always show or hide together.
            bool HasPermissaoGradePDF = funcoesGerais.PermissaoFuncao(request.Usuario, 363);
            obterInputVisiveisModel.BotaoGradePDF = HasPermissaoGradePDF;
            obterInputVisiveisModel.BotaoRelatorioPDF = HasPermissaoGradePDF;
            obterInputVisiveisModel.BotaoRegistrarObservacaoProposta = funcoesGerais.PermissaoFuncao(request.Usuario, 878);
            obterInputVisiveisModel.SelRegistroRevenda = funcoesGerais.PermissaoFuncao(request.Usuario, 284); // 284 - Permissão para abrir o select de revenda)
            // Visible only when the dealer parameter returns exactly 'S'; any other character
            // hides it.
            obterInputVisiveisModel.NegociacaoDDXVW = new VwbParametroModulo().RetornaIntegraDDX(request.Empresa, request.Revenda) == 'S';
            obterInputVisiveisModel.RevendaSelecionada = funcoesGerais.VerificaEmpresaRevenda("", "ER", 93450, request.Usuario, request.Empresa);
            // The brand is compared by exact, case-sensitive string equality, so "toyo" or a
            // padded value leaves the checkbox off.
            obterInputVisiveisModel.FirmOrderCheckBox = gerRevendaModulo.Marca == "TOYO";

            return obterInputVisiveisModel;
        }

        #endregion

        #region Comentários Estoque Seguro
        /// <summary>
        /// Looks up one proposal by its three-part key (company, dealer, proposal). The column
        /// aliases match the model's property names so the row maps straight onto it.
        /// </summary>
        public ComentarioPropostaModel RetornaComentarioProposta(int empresa, int revenda, int proposta)
        {
            string sql = $@"SELECT EMPRESA as Empresa, 
							   REVENDA as Revenda, 
							   PROPOSTA as Proposta, 
							   COMENTARIOS as Comentarios
						FROM VEI_PROPOSTA WHERE EMPRESA = :empresa AND REVENDA = :revenda AND PROPOSTA = :proposta ";

            return DbContext.Obter<ComentarioPropostaModel>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                proposta = proposta
            });

        }

        /// <summary>
        /// The named parameters bind by name to the request's Comentarios, Empresa, Revenda and
        /// Proposta properties. Only COMENTARIOS is changed, and a key with no matching row changes
        /// nothing.
        /// </summary>
        public void AlteraComentarioProposta(ComentarioPropostaModel request)
        {
            string sql = $@"UPDATE VEI_PROPOSTA
							SET COMENTARIOS = :Comentarios 
						WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND PROPOSTA = :Proposta ";

            DbContext.Execute(sql, request);
        }

        #endregion

        #region LGPD
        /// <summary>
        /// Writes the same four consent flags first to the client record, then to the proposal, so
        /// both rows end up matching. Any exception from either statement is replaced by a
        /// BeltaroException with a fixed message, and the original exception is not attached.
        /// </summary>
        public void GravarComunLGPD(PropFatClienteLGPDModel lgpd)
        {
            string FatCliente = $@"UPDATE FAT_CLIENTE
								SET
								  ACEITA_SMS = :AceitaSMS,       
								  ACEITA_WHATSAPP = :AceitaWhatsApp,  
								  ACEITA_CONTATADO = :AceitaContatado,  
								  RECEBE_EMAIL = :RecebeEmail
							WHERE CLIENTE = :CodCliente";

            string Proposta = @$"UPDATE VEI_PROPOSTA
										SET
										  ACEITA_SMS = :AceitaSMS,     
										  ACEITA_WHATSAPP = :AceitaWhatsApp,  
										  ACEITA_CONTATADO =:AceitaContatado, 
										  RECEBE_EMAIL = :RecebeEmail     
										WHERE
										  EMPRESA =  :Empresa AND      
										  REVENDA =  :Revenda AND      
										  PROPOSTA = :Proposta";

            try
            {
                DbContext.Execute(FatCliente, new
                {
                    lgpd.AceitaSMS,
                    lgpd.AceitaWhatsApp,
                    lgpd.AceitaContatado,
                    lgpd.RecebeEmail,
                    lgpd.CodCliente
                });

                DbContext.Execute(Proposta, new
                {
                    lgpd.AceitaSMS,
                    lgpd.AceitaWhatsApp,
                    lgpd.AceitaContatado,
                    lgpd.RecebeEmail,
                    lgpd.Empresa,
                    lgpd.Revenda,
                    lgpd.Proposta
                });

            }
            catch (Exception)
            {
                throw new BeltaroException("Falha ao inserir dados da LGPD");
            }


        }

        /// <summary>
        /// Returns the proposal's consents when any of its four flags is set; otherwise it returns
        /// the client's. For example, with proposta=10 and all flags null it reads FAT_CLIENTE for
        /// codCliente. With proposta=0 and codCliente=0 it runs no query and returns null.
        /// </summary>
        public PropFatClienteLGPDModel BuscaDadosLGPD(int empresa, int revenda, int proposta, int codCliente)
        {
            PropFatClienteLGPDModel? lgpdDados = null;

            string sql = "";

            // A proposal number of zero or less skips the proposal lookup. This query runs before
            // the try block, so its exceptions are not wrapped in BeltaroException.
            if (proposta > 0)
            {
                sql = $@" SELECT 
								ACEITA_SMS AceitaSMS, 
								ACEITA_WHATSAPP AceitaWhatsApp,
								ACEITA_CONTATADO AceitaContatado,
								RECEBE_EMAIL RecebeEmail
							 FROM 
								VEI_PROPOSTA
							 WHERE 
							   EMPRESA =      :empresa
							   AND REVENDA =  :revenda
							   AND PROPOSTA = :proposta";

                lgpdDados = DbContext.Obter<PropFatClienteLGPDModel>(sql, new
                {
                    empresa = empresa,
                    revenda = revenda,
                    proposta = proposta
                });
            }

            try
            {
                // Falls back when no proposal row was found or when the row exists but all four
                // flags are still null.
                if (lgpdDados == null || ((lgpdDados.AceitaContatado == null && lgpdDados.AceitaSMS == null && lgpdDados.AceitaWhatsApp == null && lgpdDados.RecebeEmail == null)))
                {
                    if (codCliente > 0)
                    {
                        sql = $@" SELECT 
     								ACEITA_SMS AceitaSMS, 
									ACEITA_WHATSAPP AceitaWhatsApp,
									ACEITA_CONTATADO AceitaContatado,
									RECEBE_EMAIL RecebeEmail
								    FROM 
									FAT_CLIENTE
								WHERE 
									CLIENTE = :codCliente";

                        lgpdDados = DbContext.Obter<PropFatClienteLGPDModel>(sql, new
                        {
                            codCliente = codCliente
                        });
                    }

                }

                // Stamps the caller's keys onto the result so it carries the Empresa, Revenda,
                // Proposta and CodCliente that GravarComunLGPD binds when saving it back.
                if (lgpdDados != null)
                {
                    lgpdDados.Empresa = empresa;
                    lgpdDados.Revenda = revenda;
                    lgpdDados.Proposta = proposta;
                    lgpdDados.CodCliente = codCliente;
                }

                return lgpdDados;
            }
            catch
            {
                throw new BeltaroException("Falha ao buscar dados da LGPD");
            }
        }

        #endregion

        #region SelRegistro Padrão Propostas Duplicadas
        /// <summary>
        /// Lists the proposals of a contact, including those whose original RENNOTIA contact is that
        /// contact, so the user can pick duplicates.
        /// </summary>
        public SelRegistro SelRegistroPropostasDuplicadas(SelRegistroPropostasDuplicadas pFiltro)
        {
            var selRegistro = new SelRegistro();

            // The INNER JOINs drop proposals whose contact or client row is missing. The LEFT JOIN
            // keeps proposals that have no vehicle, leaving Veiculo and Chassi empty. SITUACAO
            // codes not listed in the CASE, such as '3', show as 'STATUS DESCONHECIDO'. Rows are
            // sorted by current contact, so proposals matched through CONTATO_ORIGINAL_RENNOTIA
            // group by their own contact.
            string commandText = $@"SELECT FC.CLIENTE Cliente, 
										  FC.NOME Nome, 
										  VP.PROPOSTA Proposta, 
										  VV.VEICULO Veiculo, 
								   	      VV.CHASSI Chassi, 
								      CASE 
											  WHEN VP.SITUACAO = '0' THEN 'PROPOSTA ABERTA'
											  WHEN VP.SITUACAO = '1' THEN 'PROPOSTA PENDENTE DE APROVAÇÃO'
											  WHEN VP.SITUACAO = '2' THEN 'PROPOSTA APROVADA (GERENCIAL)'
										      WHEN VP.SITUACAO = '5' THEN 'PROPOSTA APROVADA (FINANCEIRO)'
										      WHEN VP.SITUACAO = '7' THEN 'NOTA FISCAL EMITIDA'
											  WHEN VP.SITUACAO = '8' THEN 'REJEITADA'
											  WHEN VP.SITUACAO = '9' THEN 'ENCERRADA'
											  WHEN VP.SITUACAO = 'I' THEN 'INTERNA'
											  ELSE 'STATUS DESCONHECIDO'
									          END Situacao
									FROM VEI_PROPOSTA VP
							  INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = VP.EMPRESA 
						                               AND CC.REVENDA = VP.REVENDA 
					   	                               AND CC.CONTATO = VP.CONTATO
							  INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE
							   LEFT JOIN VEI_VEICULO VV ON VV.EMPRESA = VP.EMPRESA_VEICULO
													   AND VV.VEICULO = VP.VEICULO
							   	   WHERE VP.EMPRESA = {pFiltro.Empresa}
									 AND VP.REVENDA = {pFiltro.Revenda}
									 AND (VP.CONTATO = {pFiltro.Contato} OR VP.CONTATO_ORIGINAL_RENNOTIA = {pFiltro.Contato})
							    ORDER BY VP.CONTATO";

            // The key is numeric, not a string, and a chosen row is identified by its Proposta
            // value while Nome serves as its description.
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Proposta";
            selRegistro.fCampoDescricao = "Nome";
            selRegistro.fSeparadorCampo = ",";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = commandText;
            // The six headers and six widths line up in order with the six columns selected by the
            // query, so adding or removing a column means changing all three together.
            selRegistro.Colunas = new[] { "Cliente", "Nome", "Proposta", "Veículo", "Chassi", "Situação" };
            selRegistro.LarguraColunas = new[] { 120, 180, 120, 180, 180, 180 };
            selRegistro.fMultiplaEscolha = pFiltro.MultiplaSelecao;
            selRegistro.fIndice = 0;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.fCaption = "Selecione uma proposta";
            // Runs the query and fills the picker. The returned object carries both the
            // configuration and the loaded results, with any selections passed in pre-marked.
            selRegistro.execute();

            return selRegistro;
        }
        #endregion

    }
}
