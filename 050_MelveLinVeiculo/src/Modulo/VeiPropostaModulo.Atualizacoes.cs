/*
 * Reads and updates sales proposals in VEI_PROPOSTA through the inherited DbContext, with each
 * proposal keyed by EMPRESA, REVENDA and PROPOSTA. Named colon parameters are bound from anonymous
 * objects or from the models passed in. Every method that accepts a transaction hands it to
 * DbContext, so a caller can group several writes and reads into one unit. Some statements are
 * built at run time: SET clauses and filters are appended depending on the arguments or on a value
 * read first. CPF formatting switches between LPAD and RIGHT/REPLICATE according to
 * DbContext.IsOracle(). Comment changes also write an audit entry with the old and new values.
 */
using MelveLin.DTO.Models.Veiculo;
using System.Linq;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Métodos de acesso a dados de  Proposta.
    /// </summary>
    public partial class VeiPropostaModulo : Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Método para buscar os dados de controle de venda direata
        /// </summary>
        /// <param name="Empresa">Empresa Venda</param>
        /// <param name="Revenda">Revenda</param>
        /// <param name="Proposta">Proposta</param>
        /// <returns></returns>
        public ControleVendaDiretaModel GetControleVendaDireta(int Empresa, int Revenda, int Proposta)
        {
            // Each column is aliased to the matching ControleVendaDiretaModel property name, and
            // those aliases are what line the values up with the model. The filter uses the full
            // proposal key, so at most one proposal row is read.
            string query = @"select
	                    PRC_PUBLICO_VD PrcPublicoVd,
	                    VLR_DESCONTO_VD VlrDescontoVd,
	                    PER_DESCONTO_VD PerDescontoVd,
	                    VLR_COMISSAO_VD VlrComissaoVd,
	                    PER_COMISSAO_VD PerComissaoVd,
	                    VLR_CORTESIA_VD VlrCortesiaVd,
	                    NRO_PROCESSO_VD NroProcessoVd,
	                    SEGMENTO_VD SegmentoVd,
	                    OBSERVACAO_1_VD Observacao1Vd,
	                    OBSERVACAO_2_VD Observacao2Vd,
	                    NRO_NOTA_VD NroNotaVd,
	                    DTA_BAIXA_VD DtaBaixaVd,
	                    DTA_CHEGADA_FAB_VD DtaChegadaFabVd,
	                    DTA_ENTREGA_VD DtaEntregaVd,
	                    DTA_CREDITO_VD DtaCreditoVd
                    from
	                    VEI_PROPOSTA
                    where
	                    EMPRESA = :Empresa
	                    and REVENDA = :Revenda
	                    and PROPOSTA = :Proposta";

            return DbContext.Obter<ControleVendaDiretaModel>(query, new { Empresa, Revenda, Proposta });
        }

        /// <summary>
        /// Método para alterar a proposta de venda direta
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Veiculo"></param>
        public void AlterarPropostaVendaDireta(int Empresa, int Revenda, int Proposta, char TipoVenda, string Veiculo, System.Data.IDbTransaction conexao = null)
        {
            // The base statement sets EMPRESA_VEICULO to the proposal's own Empresa. The SITUACAO
            // clause and the WHERE are concatenated onto it afterwards, so each fragment ends with
            // a space to keep the pieces separated.
            string query = @"UPDATE VEI_PROPOSTA SET EMPRESA_VEICULO= :Empresa,
								 VEICULO= :Veiculo,  TIPO_VENDA=:TipoVenda ";

            // APR_FINANCEIRA is read from the negotiation with the same transaction, so a value
            // written earlier in that transaction is seen. Only 'A' leads to SITUACAO 9; any other
            // value, including a blank one, leads to 7. For example, 'A' yields "...
            // TIPO_VENDA=:TipoVenda , SITUACAO= 9 where ...".
            if (DbContext.ObterScalar<char>(@"select APR_FINANCEIRA  from VEI_NEGOCIACAO 
			where EMPRESA = :Empresa and REVENDA = :Revenda and PROPOSTA = :Proposta", new { Empresa, Revenda, Proposta }, conexao) == 'A')
            {
                query += ", SITUACAO= 9 ";
            }
            else
            {
                query += ", SITUACAO= 7 ";
            }

            // This WHERE must come after the SITUACAO fragment. Without it the UPDATE would change
            // every row of VEI_PROPOSTA.
            query += "where EMPRESA = :Empresa and REVENDA = :Revenda and PROPOSTA = :Proposta ";
            // The anonymous object carries all five placeholders used across the base statement
            // and the WHERE.
            DbContext.Execute(query, new { Empresa, Revenda, Veiculo, TipoVenda, Proposta }, conexao);
        }

        /// <summary>
        /// Vincula Veículo com a proposta
        /// </summary>
        /// <param name="Empresa">Empresa </param>
        /// <param name="Revenda">Revenda</param>
        /// <param name="Proposta">Proposta</param>
        /// <param name="Veiculo">Veiculo</param>
        /// <param name="conexao">Transação</param>
        public void UpdateVeiculoProposta(int Empresa, int Revenda, int Proposta, string Veiculo, System.Data.IDbTransaction conexao = null)
        {
            // Only VEICULO changes here. EMPRESA_VEICULO, TIPO_VENDA and SITUACAO are left as they
            // are, unlike in AlterarPropostaVendaDireta.
            string query = @"UPDATE VEI_PROPOSTA 
                                SET VEICULO = :Veiculo 
                                where EMPRESA = :Empresa        
                                AND REVENDA = :Revenda 
                                AND PROPOSTA = :Proposta";

            DbContext.Execute(query, new {Empresa, Revenda, Proposta, Veiculo},conexao);
        }

        /// <summary>
        /// Rows are matched by EMPRESA and PEDIDO rather than by the proposal key, so one call can
        /// update several proposals. The SET list is built from whichever arguments are present.
        /// </summary>
        public void AtualizaPropostaVeiculo(int empresa, string veiculo, int pedido, int? revendaOrigem = null, bool atualizarEmpresaVeiculo = false, System.Data.IDbTransaction transaction = null)
        {
            var set = string.Empty;

            // A null or empty veiculo leaves VEICULO out of the statement rather than clearing it.
            if (!string.IsNullOrEmpty(veiculo))
            {
                set += "SET VEICULO = :veiculo ";
            }

            // EMPRESA_VEICULO is appended to VEICULO when a source resale is given, in which
            // case the WHERE also filters by REVENDA, or when atualizarEmpresaVeiculo is true.
            if (revendaOrigem != null)
            {
                // The separator depends on whether a clause already exists. With veiculo "X1" the
                // result is "SET VEICULO = :veiculo , EMPRESA_VEICULO = :empresa"; without it, the
                // result is "SET EMPRESA_VEICULO = :empresa".
                set += string.IsNullOrEmpty(set) ? "SET " : ", ";
                set += "EMPRESA_VEICULO = :empresa ";
            }
            else if (atualizarEmpresaVeiculo)
            {
                // This branch appends, so any VEICULO clause set above is kept alongside
                // EMPRESA_VEICULO.
                set += string.IsNullOrEmpty(set) ? "SET " : ", ";
                set += "EMPRESA_VEICULO = :empresa ";
            }

            // When veiculo is empty, revendaOrigem is null and atualizarEmpresaVeiculo is false,
            // nothing is sent to the database. Going ahead would produce "UPDATE VEI_PROPOSTA
            // WHERE ...", which has no SET list.
            if (string.IsNullOrEmpty(set))
            {
                return;
            }

            // Example: empresa 1, pedido 50, revendaOrigem 3 and no veiculo give "UPDATE
            // VEI_PROPOSTA SET EMPRESA_VEICULO = :empresa WHERE EMPRESA = :empresa AND PEDIDO =
            // :pedido AND REVENDA = :revendaOrigem". Note that :empresa serves both as the new
            // value and as the filter.
            var query = $@"UPDATE VEI_PROPOSTA {set}
                 WHERE EMPRESA = :empresa
                   AND PEDIDO = :pedido" +
                    (revendaOrigem != null ? " AND REVENDA = :revendaOrigem" : string.Empty);

            // All four values are always supplied, even when a clause using them was not added. An
            // unused veiculo or a null revendaOrigem simply has no placeholder in the text.
            var param = new { veiculo, empresa, pedido, revendaOrigem };

            DbContext.Execute(query, param, transaction);
        }

        public void AtualizarDescricaoArrendatario(VeiPropostaModel model, System.Data.IDbTransaction transaction = null)
        {
            // The model itself is the parameter object. Its DescArrendatario, Empresa, Revenda and
            // Proposta properties fill the placeholders by name.
            var query = @"UPDATE VEI_PROPOSTA 
                                  SET DESC_ARRENDATARIO = :DescArrendatario
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda
                                  AND PROPOSTA = :Proposta";

            DbContext.Execute(query, model, transaction);
        }

        /// <summary>
        /// Atualiza a Ordem de Compra e Código de Item de Pedido de Compra
        /// </summary>
        /// <param name="model">Modelo com as informações para atualização</param>
        /// <param name="transaction">Transação</param>
        public void AtualizarOrdemDeCompra(VeiPropostaOrdemCompraRequestModel model, System.Data.IDbTransaction transaction = null)
        {
            // A null, empty or whitespace OrdemCompraCliente writes a literal NULL instead of
            // binding the value. So "  " clears ORDEM_COMPRA_CLIENTE rather than storing spaces.
            // COD_ITEM_PEDIDO_COMPRA is always bound from the model.
            var query = @"UPDATE VEI_PROPOSTA 
                                  SET COD_ITEM_PEDIDO_COMPRA = :CodItemPedidoCompra,
                                      ORDEM_COMPRA_CLIENTE = " + (string.IsNullOrWhiteSpace(model.OrdemCompraCliente) ? "NULL" : ":OrdemCompraCliente") + @"
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda
                                  AND PROPOSTA = :Proposta";

            DbContext.Execute(query, model, transaction);
        }


        /// <summary>
        /// Retorna os registros da tabela Checklist
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        public List<RetornaRegistrosCheckListStarclassModel> RetornaCheckListStarClass(int empresa, int revenda, long contato)
        {
            // The three tables are joined through WHERE conditions. The filter is by contact, not
            // by proposal, so if the contact has several proposals in this company and resale, the
            // checklist entries of all of them come back together. Only entries with TIPO 'E' are
            // returned, ordered by SEQUENCIA, with each description taken from VEI_CHECK_LIST.
            var query = @" select VPC.CHECKLIST Checklist,
                             VPC.STATUS Status,
                             VC.DES_CHECKLIST DesChecklist
                        from VEI_PROPOSTA VP, 
                             VEI_CHECK_LIST VC, 
                             VEI_PROPOSTA_CHECK_LIST VPC 
                       where VP.EMPRESA    = VPC.EMPRESA
                         and VP.REVENDA    = VPC.REVENDA
                         and VP.PROPOSTA   = VPC.PROPOSTA
                         and VPC.EMPRESA   = VC.EMPRESA
                         and VPC.REVENDA   = VC.REVENDA
                         and VPC.CHECKLIST = VC.CHECKLIST
                         and VPC.TIPO       = 'E'
                         and VP.EMPRESA    = :empresa
                         and VP.REVENDA    = :revenda
                         and VP.CONTATO    = :contato
                    order by VPC.SEQUENCIA";

            var param = new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato
            };

            return DbContext.ObterLista<RetornaRegistrosCheckListStarclassModel>(query, param);
        }

        /// <summary>
        /// Obter a empresa pelo contato em Vei_Proposta
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        public int? RetornaEmpresaContato(int empresa, int revenda, long contato)
        {
            // Only proposals in SITUACAO '2' or '5' count. The filter fixes EMPRESA, so any
            // matching row yields the same value as the empresa argument. In effect the call tells
            // whether such a proposal exists for the contact.
            var query = @"select EMPRESA from VEI_PROPOSTA
                    where EMPRESA = :empresa
                      and REVENDA = :revenda
                      and CONTATO = :contato
                      and SITUACAO in ('2', '5')";

            var param = new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato
            };

            return DbContext.ExecuteScalar<int?>(query, param);
        }

        /// <summary>
        /// Atualiza comentário da proposta de veículos
        /// </summary>
        /// <param name="PropostaAtual"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public string AtualizarComentario(VeiPropostaComentarioModel PropostaAtual, System.Data.IDbTransaction transaction = null)
        {
            // The stored proposal is read before the update so that the previous comment can still
            // be captured. Reading it after the update would log the new text as the old one.
            var propostaOrigem = GetVeiProposta(PropostaAtual.Empresa,PropostaAtual.Revenda, PropostaAtual.Proposta, null);

            // The "before" object holds only the key and the old comment, matching the shape of
            // PropostaAtual, which is logged as the "after" object.
            var propostaLog = new VeiPropostaComentarioModel
            {
                Empresa = PropostaAtual.Empresa,
                Revenda = PropostaAtual.Revenda,
                Proposta = PropostaAtual.Proposta,
                Comentarios = propostaOrigem.Comentarios
            };

            string query = @" update VEI_PROPOSTA set COMENTARIOS = :Comentarios
                        where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        and PROPOSTA = :Proposta";

            // PropostaAtual supplies both the new Comentarios and the key placeholders.
            DbContext.Execute(query, PropostaAtual, transaction);

            var funcoesGerais = new Geral.FuncoesGerais(DbContext);

            // The log entry goes through the same transaction as the update. The record key is
            // composed as empresa-revenda-proposta, e.g. "1-2-345" for empresa 1, revenda 2 and
            // proposta 345.
            funcoesGerais.GravaLogAlteracao(PropostaAtual.Empresa, PropostaAtual.Revenda, "A", "VEI_PROPOSTA", $"{PropostaAtual.Empresa}-{PropostaAtual.Revenda}-{PropostaAtual.Proposta}", propostaLog, PropostaAtual, transaction);

            // The same message is returned whether or not any row was actually changed.
            return $"O Comentário da proposta foi atualizado";
        }

        /// <summary>
        /// Método para buscar comentário
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="proposta"></param>
        /// <returns></returns>
        public string RetornaComentario(int empresa, int revenda, int proposta)
        {
            // Only the COMENTARIOS column is selected, and it is mapped straight to a string.
            string query = @"SELECT COMENTARIOS FROM VEI_PROPOSTA WHERE PROPOSTA = :proposta AND EMPRESA = :empresa AND REVENDA = :revenda";

            var param = new
            {
                empresa,
                revenda,
                proposta
            };

            return DbContext.Obter<string>(query, param);
        }

        public void AtualizarDadosNegociacaoReabrirProposta(int empresa, int revenda, int proposta, System.Data.IDbTransaction transaction = null)
        {
            // Reopening clears NEGOCIACAO_FINAL and sets SITUACAO back to '0'.
            var query = @"UPDATE VEI_PROPOSTA 
                               SET NEGOCIACAO_FINAL = NULL,
                                   SITUACAO = '0'
                             WHERE EMPRESA  = :empresa
                               AND REVENDA  = :revenda
                               AND PROPOSTA = :proposta";
            var param = new { empresa, revenda, proposta };

            DbContext.Execute(query, param, transaction);
        }

        public void AtualizarDadosNegociacaoCancelarProposta(int empresa, int revenda, int proposta, System.Data.IDbTransaction transaction = null)
        {
            // Cancelling also clears NEGOCIACAO_FINAL but sets SITUACAO to '8'.
            var query = @"UPDATE VEI_PROPOSTA 
                               SET NEGOCIACAO_FINAL = NULL,
                                   SITUACAO = '8'
                             WHERE EMPRESA  = :empresa
                               AND REVENDA  = :revenda
                               AND PROPOSTA = :proposta";
            var param = new { empresa, revenda, proposta };

            DbContext.Execute(query, param, transaction);
        }
        public void AtualizarDadosNegociacaoAprovarProposta(int empresa, int revenda, int proposta, int negociacaoFinal, string situacao, string observacao, System.Data.IDbTransaction transaction = null)
        {
            // Unlike reopening and cancelling, the caller supplies the final negotiation, the
            // situation and the note. Any earlier OBSERVACAO is overwritten, including with null.
            var query = @"UPDATE VEI_PROPOSTA 
                               SET NEGOCIACAO_FINAL = :negociacaoFinal,
                                   SITUACAO = :situacao,
                                   OBSERVACAO = :observacao
                             WHERE EMPRESA  = :empresa
                               AND REVENDA  = :revenda
                               AND PROPOSTA = :proposta";
            var param = new { empresa, revenda, proposta, negociacaoFinal, situacao, observacao };

            DbContext.Execute(query, param, transaction);
        }
        public void AtualizarNroSolicitacao(int empresa, int revenda, int proposta, int nroSolicitacao, System.Data.IDbTransaction transaction = null)
        {
            // Only NRO_SOLICITACAO is written; the other proposal columns are left unchanged.
            var query = @"UPDATE VEI_PROPOSTA 
                               SET NRO_SOLICITACAO = :nroSolicitacao
                             WHERE EMPRESA  = :empresa
                               AND REVENDA  = :revenda
                               AND PROPOSTA = :proposta";
            var param = new { empresa, revenda, proposta, nroSolicitacao };

            DbContext.Execute(query, param, transaction);
        }

        public IEnumerable<int> ListarPropostasRelacionadas(int empresa, int revenda, int propostaMaster, System.Data.IDbTransaction transaction = null)
        {
            // This lists proposals linked to the given master in the same company and resale. Only
            // proposals with SITUACAO '1' and TIPO_VENDA 'D' or 'F' are included, in ascending
            // proposal number.
            var query = @"SELECT PROPOSTA 
                               FROM VEI_PROPOSTA 
                              WHERE PROPOSTA_MASTER = :propostaMaster
                                AND SITUACAO = '1'
                                AND EMPRESA = :empresa
                                AND REVENDA = :revenda
                                AND TIPO_VENDA in ('D', 'F')
                           ORDER BY PROPOSTA";
            var param = new { empresa, revenda, propostaMaster };

            return DbContext.ObterListaScalar<int>(query, param, transaction);
        }

        public VeiPropostaCancelarIncomingOrderModel ObterDadosCancelarIncomingOrder(int empresa, int revenda, int proposta, System.Data.IDbTransaction transaction = null)
        {
            // For individuals the CPF is left-padded to 11 digits, in whichever form the current
            // database accepts. For example, CPF 123456789 becomes "00123456789". For companies
            // the CGC is cast without padding. Usuario prefers the seller's CPF and falls back to
            // the user code when that CPF is null. Every join except the person tables is INNER,
            // so a missing contact, client, resale, VWB_PARAMETRO row, seller or user yields no
            // row at all.
            var query = @"SELECT VW.NUMERO_DN NumeroDn,
                                  CASE WHEN FC.FISJUR = 'J' THEN 
                                      CAST (FPJ.CGC AS VARCHAR(14)) 
                                  ELSE 
                                      " + (DbContext.IsOracle() ? "LPAD(CAST(FPF.CPF AS VARCHAR(11)), 11, '0')" : "RIGHT(REPLICATE('0',11) + CAST(FPF.CPF AS VARCHAR(11)), 11)") + @" 
                                  END CpfCliente, 
                                  COALESCE(FV.CPF, GU.USUARIO) AS Usuario
                             FROM VEI_PROPOSTA VP INNER JOIN CAC_CONTATO CC ON 
                                  (CC.EMPRESA = VP.EMPRESA AND CC.REVENDA = VP.REVENDA AND CC.CONTATO = VP.CONTATO) 
                       INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE 
                        LEFT JOIN FAT_PESSOA_FISICA FPF ON FPF.CLIENTE = FC.CLIENTE 
                        LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON FPJ.CLIENTE = FC.CLIENTE 
                       INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = VP.EMPRESA AND GR.REVENDA = VP.REVENDA) 
                       INNER JOIN VWB_PARAMETRO VW ON (VW.EMPRESA = GR.EMPRESA AND VW.REVENDA = GR.REVENDA) 
                       INNER JOIN (SELECT EMPRESA, REVENDA, VENDEDOR, USUARIO, CPF FROM FAT_VENDEDOR) FV ON 
                                  (FV.EMPRESA = VP.EMPRESA AND FV.REVENDA = VP.REVENDA  AND FV.VENDEDOR = VP.VENDEDOR) 
                       INNER JOIN (SELECT USUARIO, CPF FROM GER_USUARIO) GU ON GU.USUARIO = FV.USUARIO 
                            WHERE VP.EMPRESA = :empresa
                              AND VP.REVENDA = :revenda
                              AND VP.PROPOSTA = :proposta";
            var param = new { empresa, revenda, proposta };

            return DbContext.Obter<VeiPropostaCancelarIncomingOrderModel>(query, param, transaction);
        }

        public VeiPropostaCriarIncomingOrderModel ObterDadosIncluirIncomingOrder(int empresa, int revenda, int proposta, System.Data.IDbTransaction transaction = null)
        {
            // The vehicle join is LEFT, so a proposal without a linked vehicle still returns data,
            // with Chassi null. In that case Modelo falls back to VEI_PROPOSTA_VEICULO. For
            // companies, Sexo is '0' and the commercial phone fields are empty strings. Email uses
            // the work address unless it is null, and then the home address. The same 11-digit
            // padding as the CPF is applied to the seller's and the manager's CPF.
            var query = $@"SELECT VV.CHASSI Chassi,
                                  COALESCE(VV.MODELO, VPV.MODELO) AS Modelo,
                                  CASE
                                      WHEN FC.FISJUR = 'J' THEN CAST(FPJ.CGC AS VARCHAR(14))
                                      ELSE {(DbContext.IsOracle() ? "LPAD(CAST(FPF.CPF AS VARCHAR(11)), 11, '0')" : "RIGHT(REPLICATE('0', 11) + CAST(FPF.CPF AS VARCHAR(11)), 11)")}
                                  END Cpf,
                                  FC.NOME Nome,
                                  CASE
                                      WHEN FC.FISJUR = 'J' THEN '0'
                                      ELSE FPF.SEXO
                                  END Sexo,
                                  CASE
                                      WHEN FC.E_MAIL_TRABALHO IS NULL THEN FC.E_MAIL_CASA
                                      ELSE FC.E_MAIL_TRABALHO
                                  END Email,
                                  FC.FAX Fax,
                                  FC.DDD_CELULAR DddCelular,
                                  FC.CELULAR Celuar,
                                  FC.TELEFONE Telefone,
                                  FC.DDD_TELEFONE DddTelefone,
                                  CASE
                                      WHEN FC.FISJUR <> 'J' THEN CAST(FPF.DDD_COMERCIAL AS VARCHAR(2))
                                      ELSE ''
                                  END DddComercial,
                                  CASE
                                      WHEN FC.FISJUR <> 'J' THEN CAST(FPF.TELEFONE_COMERCIAL AS VARCHAR(10))
                                      ELSE ''
                                  END TelefoneComercial,
                                  {(DbContext.IsOracle() ? "LPAD(CAST(FV.CPF AS VARCHAR(11)), 11, '0')" : "RIGHT(REPLICATE('0',11) + CAST(FV.CPF AS VARCHAR(11)), 11)")} CpfVendedor,
                                  FV.NOME NomeVendedor,
                                  GE.USUARIO Usuario,
                                  (SELECT {(DbContext.IsOracle() ? "LPAD(CAST(GE2.CPF AS VARCHAR(11)), 11, '0')" : "RIGHT(REPLICATE('0',11) + CAST(GE2.CPF AS VARCHAR(11)), 11)")}
                                     FROM GER_USUARIO GE2 
                                    WHERE GE2.USUARIO = COALESCE(GE.GERENTE, GE.USUARIO)
                                  ) CpfGerente,
                                  VWB.NUMERO_DN NumeroDn
                             FROM VEI_PROPOSTA VP LEFT JOIN VEI_VEICULO VV ON (VP.EMPRESA_VEICULO = VV.EMPRESA AND VP.VEICULO = VV.VEICULO)
                                  INNER JOIN FAT_VENDEDOR FV ON (FV.EMPRESA = VP.EMPRESA AND FV.REVENDA = VP.REVENDA AND FV.VENDEDOR = VP.VENDEDOR)
                                  INNER JOIN GER_USUARIO GE ON (FV.USUARIO = GE.USUARIO)
                                  INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = VP.EMPRESA AND GR.REVENDA = VP.REVENDA)
                                  INNER JOIN (SELECT EMPRESA, REVENDA, NUMERO_DN FROM VWB_PARAMETRO) VWB ON (GR.EMPRESA = VWB.EMPRESA AND GR.REVENDA = VWB.REVENDA)
                                  INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = VP.EMPRESA AND CC.REVENDA = VP.REVENDA AND CC.CONTATO = VP.CONTATO)
                                  INNER JOIN FAT_CLIENTE FC ON (CC.CLIENTE = FC.CLIENTE)
                                  LEFT JOIN FAT_PESSOA_FISICA FPF ON (FC.CLIENTE = FPF.CLIENTE)
                                  LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FC.CLIENTE = FPJ.CLIENTE)
                                  LEFT JOIN VEI_PROPOSTA_VEICULO VPV ON (VPV.EMPRESA = VP.EMPRESA AND VPV.REVENDA = VP.REVENDA AND VPV.PROPOSTA = VP.PROPOSTA)
                            WHERE VP.EMPRESA = :empresa
                              AND VP.REVENDA = :revenda
                              AND VP.PROPOSTA = :proposta";

            var param = new { empresa, revenda, proposta };
            return DbContext.Obter<VeiPropostaCriarIncomingOrderModel>(query, param, transaction);
        }

        public string ObterSituacaoProposta(int empresa, int revenda, int proposta, System.Data.IDbTransaction transaction = null)
        {
            // The result is 'F' whenever the proposal's contact has at least one FAT_FRENTE_CAIXA
            // row with SITUACAO 'P'. Otherwise the proposal's own SITUACAO is returned.
            var query = @"
                    SELECT CASE 
                              WHEN (SELECT COUNT(*) FROM FAT_FRENTE_CAIXA
                                     WHERE EMPRESA = VEI_PROPOSTA.EMPRESA
                                       AND REVENDA = VEI_PROPOSTA.REVENDA
                                       AND CONTATO = VEI_PROPOSTA.CONTATO
                                       AND SITUACAO = 'P') > 0 THEN 'F'
                              ELSE SITUACAO 
                           END AS SITUACAO_FINAL
                      FROM VEI_PROPOSTA
                     WHERE EMPRESA = :empresa
                       AND REVENDA = :revenda
                       AND PROPOSTA = :proposta";
            var param = new { empresa, revenda, proposta };

            // A null result, such as when no proposal matches, is turned into "*". Callers
            // therefore always receive a non-null string.
            return DbContext.ExecuteScalar<string>(query, param, transaction)?.ToString() ?? "*";
        }

        public int? ObterUsuarioVendedorProposta(int empresa, int revenda, int proposta, string veiculo, System.Data.IDbTransaction transaction = null)
        {
            // The contact join adds no columns, but it requires the proposal's contact to exist
            // for a user to be returned.
            var query = @"SELECT V.USUARIO 
                            FROM VEI_PROPOSTA P 
                            INNER JOIN CAC_CONTATO C ON P.EMPRESA = C.EMPRESA AND P.REVENDA = C.REVENDA AND P.CONTATO = C.CONTATO
                            INNER JOIN FAT_VENDEDOR V ON P.EMPRESA = V.EMPRESA AND P.REVENDA = V.REVENDA AND P.VENDEDOR = V.VENDEDOR
                           WHERE P.EMPRESA = :empresa
                             AND P.REVENDA = :revenda
                             AND P.PROPOSTA = :proposta";
            var param = new {empresa, revenda, proposta, veiculo};

            // An empty or null veiculo matches only proposals with no vehicle, using IS NULL. A
            // comparison like "= NULL" never matches in SQL. Otherwise the row must carry exactly
            // the given vehicle.
            if (string.IsNullOrEmpty(veiculo))
            {
                query += " AND P.VEICULO IS NULL";
            }
            else
            {
                query += " AND P.VEICULO = :veiculo";
            }

            return DbContext.ObterScalar<int?>(query, param, transaction);
        }
    }
}
