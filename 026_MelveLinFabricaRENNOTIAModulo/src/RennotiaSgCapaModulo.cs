/*
 * Reads, inserts, updates and deletes header rows of RENNOTIA_SG_CAPA through the inherited
 * DbContext, binding the :name placeholders from anonymous objects or model properties. An update
 * is checked in order: the empresa, revenda and OS fields first, then, when the row is marked to
 * transmit and OFI_PARAMETRO sets the block flag, whether every part and service of the OS's 'G'
 * requests is also in the SG item and service tables. Transmission state is held in STATUS,
 * DTA_TRANSMISSAO and NUM_TRANSMISSAO. AtualizarRegistroTransmitido sets that state,
 * AlteraSgJaTransmitida clears it after a confirmation round trip, and
 * ExcluiRegistroRennotiaSgCapa refuses to delete while it is set. Rule failures are thrown as
 * BeltaroException with Portuguese text, and successful writes return message strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Data access for the warranty claim header table RENNOTIA_SG_CAPA. Every row is keyed by
    /// EMPRESA, REVENDA and NRO_OS.
    /// </summary>
    public class RennotiaSgCapaModulo : BaseModulo
	{
		/// <summary>
		/// Chains to the context constructor with null. AlteraSgJaTransmitida builds its lookup
		/// instance through this constructor.
		/// </summary>
		public RennotiaSgCapaModulo() : this(null) { }

		public RennotiaSgCapaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Builds the shared column list, with aliases equal to RennotiaSgCapaModel property names.
        /// whereClause is appended exactly as given, right after the table name, so it must start
        /// with a space and may carry an ORDER BY. A null or empty clause returns the unfiltered
        /// SELECT.
        /// </summary>
        private static string SqlRennotiaSgCapa(string whereClause)
        {
	        var strSql = "SELECT" + 
		                        "\n\t                                EMPRESA Empresa," +
		                        "\n\t                                REVENDA Revenda," +
		                        "\n\t                                NRO_OS NroOs," +
		                        "\n\t                                NRO_SG NroSg," +
		                        "\n\t                                CHASSI Chassi," +
		                        "\n\t                                QUILOMETRAGEM Quilometragem," +
		                        "\n\t                                CLIENTE Cliente," +
		                        "\n\t                                DTA_REPARO DtaReparo," +
		                        "\n\t                                DTA_TRANSMISSAO DtaTransmissao," +
		                        "\n\t                                NUM_TRANSMISSAO NumTransmissao," +
		                        "\n\t                                TRANSMITIR Transmitir," +
		                        "\n\t                                INDICADOR Indicador," +
		                        "\n\t                                IND_REPARO_REGULAR IndReparoRegular," +
		                        "\n\t                                DTA_VENDA DtaVenda," +
		                        "\n\t                                STATUS Status" +
                            "\n                                FROM" +
		                        "\n\t                                RENNOTIA_SG_CAPA";
	        // A clause without a leading space would run into the table name, giving
	        // "RENNOTIA_SG_CAPAWHERE".
	        if (!String.IsNullOrEmpty(whereClause))
	        {
		        strSql += whereClause;
	        }
	        return strSql;
        }

		
		/// <summary>
		/// Returns every header of one empresa/revenda pair in no set order. The anonymous object
		/// supplies :empresa and :revenda by property name.
		/// </summary>
		public List<RennotiaSgCapaModel> ObterListaRennotiaSgCapa(int empresa, int revenda, IDbTransaction transaction = null)
		{
		    var strSql = SqlRennotiaSgCapa(@" WHERE EMPRESA = :empresa AND REVENDA = :revenda ");
		    return DbContext.ObterLista<RennotiaSgCapaModel>(strSql, new { empresa, revenda }, transaction);
        }
		
		/// <summary>
		/// identificadorRegistro itself is the parameter object, so its Empresa, Revenda and NroOs
		/// properties fill the three placeholders. The column list here is written out separately
		/// from SqlRennotiaSgCapa, so a new column has to be added in both places.
		/// </summary>
		public RennotiaSgCapaModel ObterRegistroRennotiaSgCapa(RennotiaSgCapaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var strSql = "SELECT " + 
						            "\n\t\t\t\t\t\tEMPRESA Empresa," +
						            "\n\t\t\t\t\t\tREVENDA Revenda," +
						            "\n\t\t\t\t\t\tNRO_OS NroOs," +
						            "\n\t\t\t\t\t\tNRO_SG NroSg," +
						            "\n\t\t\t\t\t\tCHASSI Chassi," +
						            "\n\t\t\t\t\t\tQUILOMETRAGEM Quilometragem," +
						            "\n\t\t\t\t\t\tCLIENTE Cliente," +
						            "\n\t\t\t\t\t\tDTA_REPARO DtaReparo," +
						            "\n\t\t\t\t\t\tDTA_TRANSMISSAO DtaTransmissao," +
						            "\n\t\t\t\t\t\tNUM_TRANSMISSAO NumTransmissao," +
						            "\n\t\t\t\t\t\tTRANSMITIR Transmitir," +
						            "\n\t\t\t\t\t\tINDICADOR Indicador," +
						            "\n\t\t\t\t\t\tIND_REPARO_REGULAR IndReparoRegular," +
						            "\n\t\t\t\t\t\tDTA_VENDA DtaVenda," +
						            "\n\t\t\t\t\t\tSTATUS Status" +
					            "\n\t\t\t\t\tFROM RENNOTIA_SG_CAPA " +
					            "\n\t\t\t\t\tWHERE " +
						            "\n\t\t\t\t\t\tEMPRESA = :Empresa" +
					            "\n\t\t\t\t\tAND REVENDA = :Revenda" +
					            "\n\t\t\t\t\tAND NRO_OS = :NroOs";
			// The filter covers the full key, so at most one header matches. AlteraSgJaTransmitida
			// treats a null result as "not found".
			return DbContext.Obter<RennotiaSgCapaModel>(strSql, identificadorRegistro, transaction);
		}
		
		/// <summary>
		/// Sets DtaVenda and NroSg on the caller's model before inserting it, so the caller sees
		/// both values afterwards. A zero row count returns a message instead of throwing.
		/// </summary>
		public string CriaRegistroRennotiaSgCapa(RennotiaSgCapaModel registro, IDbTransaction transaction = null)
		{

		    var sqlSelect = @"SELECT OFS.DTA_VENDA FROM OFI_FICHA_SEGUIMENTO OFS WHERE OFS.CHASSI = :chassi";
		    var dtaVenda = this.DbContext.ExecuteScalar<DateTime?>(sqlSelect, new { chassi = registro.Chassi });
		    // When the chassi lookup gives no date, a fixed fallback date is used, so this method
		    // never writes DTA_VENDA as null.
		    if (!dtaVenda.HasValue)
		    {
		        dtaVenda = new DateTime(1899, 12, 30, 0, 0, 0, DateTimeKind.Local);
		    }
		    registro.DtaVenda = dtaVenda.Value;
		    // NRO_SG is always created equal to NRO_OS. ObterTotaisSg depends on this, because it
		    // only finds headers where NRO_SG equals the OS number.
		    registro.NroSg = (long)registro.NroOs;

            // Inserts all fifteen columns from the model by name. DTA_TRANSMISSAO, NUM_TRANSMISSAO
            // and STATUS are stored exactly as the caller set them.
            var strSql = "INSERT INTO RENNOTIA_SG_CAPA (" +
                                "\n\t\t\t\t\tEMPRESA," +
                                "\n\t\t\t\t\tREVENDA," +
                                "\n\t\t\t\t\tNRO_OS," +
                                "\n\t\t\t\t\tNRO_SG," +
                                "\n\t\t\t\t\tCHASSI," +
                                "\n\t\t\t\t\tQUILOMETRAGEM," +
                                "\n\t\t\t\t\tCLIENTE," +
                                "\n\t\t\t\t\tDTA_REPARO," +
                                "\n\t\t\t\t\tDTA_TRANSMISSAO," +
                                "\n\t\t\t\t\tNUM_TRANSMISSAO," +
                                "\n\t\t\t\t\tTRANSMITIR," +
                                "\n\t\t\t\t\tINDICADOR," +
                                "\n\t\t\t\t\tIND_REPARO_REGULAR," +
                                "\n\t\t\t\t\tDTA_VENDA," +
                                "\n\t\t\t\t\tSTATUS)" +
                            "\n\t\t\t\t\tVALUES (" +
                                "\n\t\t\t\t\t:Empresa," +
                                "\n\t\t\t\t\t:Revenda," +
                                "\n\t\t\t\t\t:NroOs," +
                                "\n\t\t\t\t\t:NroSg," +
                                "\n\t\t\t\t\t:Chassi," +
                                "\n\t\t\t\t\t:Quilometragem," +
                                "\n\t\t\t\t\t:Cliente," +
                                "\n\t\t\t\t\t:DtaReparo," +
                                "\n\t\t\t\t\t:DtaTransmissao," +
                                "\n\t\t\t\t\t:NumTransmissao," +
                                "\n\t\t\t\t\t:Transmitir," +
                                "\n\t\t\t\t\t:Indicador," +
                                "\n\t\t\t\t\t:IndReparoRegular," +
                                "\n\t\t\t\t\t:DtaVenda," +
                                "\n\t\t\t\t\t:Status)";
			if (DbContext.Execute(strSql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

	
        /// <summary>
        /// registro holds the new values, and identificadorRegistro holds the current key used by
        /// the completeness checks, the counter lookup and the WHERE clause. The steps run in a
        /// fixed order: field checks, completeness checks, counter, update. Any throw before the
        /// update leaves the row untouched.
        /// </summary>
        public string AlteraRegistroRennotiaSgCapa(RennotiaSgCapaModel registro, RennotiaSgCapaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
		    var msgItens = "";
		    var msgServicos = "";
		    // Field checks read registro, while every later step reads identificadorRegistro.
		    // Example: empresa 0 with NroOs 0 produces two bullet lines, which are then prefixed
		    // and thrown together.
		    var msg = ConsisteCapaEmpresaRevenda(registro.Empresa, registro.Revenda);
			if (registro.NroOs == 0)
			{
				msg += "\r\n - Informe código da ordem de serviço.";
			}
			if (!String.IsNullOrEmpty(msg))
			{
				msg = "Preencha os campos abaixo para realizar a atualização: " + msg;
				throw new BeltaroException(msg);
			}

            // Any value other than 'S', including null, skips both completeness checks.
            var bloqOsGarItensSg = BloqEncerramentoOSGarantiaItemSG(identificadorRegistro.Empresa, identificadorRegistro.Revenda, transaction);
		    // Only a save whose new TRANSMITIR is 'S' is checked. Saving with any other value
		    // never consults the item or service tables.
		    if (registro.Transmitir == 'S')
		    {
		        if (bloqOsGarItensSg == 'S')
		        {
                    msgItens = ValidaSgContemTodosItensOs(identificadorRegistro.Empresa, identificadorRegistro.Revenda, identificadorRegistro.NroOs, transaction);
                    msgServicos = ValidaSgContemTodosServicosOs(identificadorRegistro.Empresa, identificadorRegistro.Revenda, identificadorRegistro.NroOs, transaction);
                    // Both validators return at least "\r\n" whenever they get a list, so the test
                    // must be whitespace, not emptiness. A reply made only of line breaks means
                    // nothing is missing.
                    if (!String.IsNullOrWhiteSpace(msgItens) || !String.IsNullOrWhiteSpace(msgServicos))
                    {
                        throw new BeltaroException("Transmissão OS de Garantia não permitido, verifique se a SG contem todos os itens da OS antes de enviar.\r\n" + msgItens + "\r\n" + msgServicos);
                    }
                }
		    }

            // The counter advances only when the caller supplies a transmission date. It reads the
            // stored NUM_TRANSMISSAO and adds one: a stored 3 becomes 4, and a stored 0 or less
            // becomes 1.
            if (registro.DtaTransmissao != null)
            {
                var sqlSelect = @"SELECT NUM_TRANSMISSAO
                                  FROM RENNOTIA_SG_CAPA
                                 WHERE EMPRESA = :empresa
                                   AND REVENDA = :revenda
                                   AND NRO_OS = :nroOs";
                var numTransmissao = this.DbContext.ExecuteScalar<int>(sqlSelect, identificadorRegistro, transaction);
                registro.NumTransmissao = numTransmissao > 0 ? numTransmissao + 1 : 1;
            }


            // The SET list never touches EMPRESA, REVENDA, NRO_OS, CHASSI or STATUS, so this
            // method cannot change the key, the chassi or the status.
            var strSql = @"UPDATE RENNOTIA_SG_CAPA SET 
                        NRO_SG = :NroSg 
                      , QUILOMETRAGEM = :Quilometragem 
                      , CLIENTE = :Cliente
                      , DTA_REPARO = :DtaReparo
					  , TRANSMITIR = :Transmitir
					  ,	INDICADOR = :Indicador
					  , IND_REPARO_REGULAR = :IndReparoRegular
					  , DTA_VENDA = :DtaVenda ";

            // Without a transmission date, both transmission columns keep their stored values.
            // Clearing them is done only by AlteraSgParaNaoTransmitida.
            if (registro.DtaTransmissao != null)
		    {
		        strSql += ", DTA_TRANSMISSAO = :DtaTransmissao , NUM_TRANSMISSAO = :NumTransmissao";
            }
            // The parameter object built from both models must expose OriginalEmpresa,
            // OriginalRevenda and OriginalNroOs alongside the new field values.
            strSql += " WHERE" +
                            "\n\t\t\t\t\t\tEMPRESA = :OriginalEmpresa" +
                        "\n\t\t\t\t\tAND REVENDA = :OriginalRevenda" +
                        "\n\t\t\t\t\tAND NRO_OS = :OriginalNroOs";
            // Any error from Execute is rethrown as BeltaroException with the original exception's
            // text appended. A zero row count is not an error and returns a message.
            try
			{
                if (DbContext.Execute(strSql, new RennotiaSgCapaUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
            }
			catch (Exception exception)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_SG_CAPA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exception);
			}
		}
		
		/// <summary>
		/// Reads the per-empresa/revenda flag that turns on the completeness checks in
		/// AlteraRegistroRennotiaSgCapa. The return type is a nullable char, so the value may be
		/// null.
		/// </summary>
		public char? BloqEncerramentoOSGarantiaItemSG(int Empresa, int Revenda, IDbTransaction transaction = null)
		{
			var strSql = @"SELECT OP.BLOQ_OSGARANTIA_ITENS_SG 
                          FROM OFI_PARAMETRO OP 
                          WHERE OP.EMPRESA = :empresa
                            AND OP.REVENDA = :revenda";
			return this.DbContext.ObterScalar<char?>(strSql, new { empresa = Empresa, revenda = Revenda }, transaction);
		}

        /// <summary>
        /// Returns "" when the query result is null, and "\r\n" when nothing is missing. Otherwise
        /// it returns "Peças:\r\n", then one ItemEstoquePub per line, then a trailing "\r\n".
        /// </summary>
        public string ValidaSgContemTodosItensOs(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var msg = "";
            var pecasFaltando = "";
           

            // Only part lines with nothing returned (QTD_DEVOLVIDA null or 0) and TIPO_LANCAMENTO
            // 1 are taken, from requests with TIPO_SERVICO_OS 'G'. The LEFT JOIN makes TemPeca 'N'
            // when RENNOTIA_SG_ITEM has no row for that item on the same OS.
            var strSql = @"SELECT
	                        DISTINCT opo.ITEM_ESTOQUE ItemEstoque,
	                        pie.ITEM_ESTOQUE_PUB ItemEstoquePub,
	                        CASE
		                        WHEN (msi.ITEM_ESTOQUE = opo.ITEM_ESTOQUE) THEN 'S'
		                        ELSE 'N'
	                        END TemPeca,
	                        pie.ITEM_DE_FABRICA ItemDeFabica
                        FROM
	                        OFI_SOLICITACAO os
                        INNER JOIN OFI_ORDEM_SERVICO oos ON
	                        oos.EMPRESA = os.EMPRESA
	                        AND oos.REVENDA = os.REVENDA
	                        AND oos.CONTATO = os.CONTATO
                        INNER JOIN OFI_PECA_OS opo ON
	                        opo.EMPRESA = oos.EMPRESA
	                        AND opo.REVENDA = oos.REVENDA
	                        AND opo.NRO_OS = oos.NRO_OS
	                        AND opo.NRO_SOLICITACAO = os.NRO_SOLICITACAO
                        INNER JOIN PEC_ITEM_ESTOQUE pie ON
	                        pie.EMPRESA = opo.EMPRESA
	                        AND pie.ITEM_ESTOQUE = opo.ITEM_ESTOQUE
                        LEFT JOIN RENNOTIA_SG_ITEM msi ON
	                        msi.EMPRESA = opo.EMPRESA
	                        AND msi.REVENDA = opo.REVENDA
	                        AND msi.NRO_OS = opo.NRO_OS
	                        AND msi.ITEM_ESTOQUE = opo.ITEM_ESTOQUE
                        WHERE
	                        COALESCE(opo.QTD_DEVOLVIDA , 0) = 0
	                        AND opo.TIPO_LANCAMENTO = 1
	                        AND os.EMPRESA = :empresa
	                        AND os.REVENDA = :revenda
	                        AND oos.NRO_OS = :nroOs
	                        AND os.TIPO_SERVICO_OS = 'G'
                        ORDER BY
	                        1,
	                        2";

            var retorno = this.DbContext.ObterLista<SgContemTodosItensOs>(strSql, new {empresa, revenda, nroOs }, transaction);

            if (retorno != null)
            {
                retorno.ForEach(item =>
                {
                    // Only missing items flagged ITEM_DE_FABRICA 'S' are listed. Example: A
                    // (TemPeca N, factory S), B (S, S) and C (N, N) give a list with A alone.
                    if (item.TemPeca == 'N' && item.ItemDeFabica == 'S')
                    {
                        pecasFaltando = pecasFaltando += item.ItemEstoquePub + "\r\n";
                    }
                });

                if (!String.IsNullOrEmpty(pecasFaltando))
                {
                    msg = "Peças:\r\n" + pecasFaltando;
                }
                // This newline is appended even when the list is empty, which is why the caller
                // tests with IsNullOrWhiteSpace.
                msg += "\r\n";
            }

          return msg;
        }

        /// <summary>
        /// Follows the same pattern and return shape as the parts check, but for services. It skips
        /// services whose MAODEOBRA appears in RENNOTIA_PARAMETRO.MAODEOBRA_NAO_CONSIDERADA_SG.
        /// </summary>
        public string ValidaSgContemTodosServicosOs(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var msg = "";
            var servicosFaltando = "";
            var maoDeObraNaoConsideradaSG = "";

            var strSql = @"SELECT MAODEOBRA_NAO_CONSIDERADA_SG
                          FROM RENNOTIA_PARAMETRO 
                         WHERE EMPRESA = :empresa  
                           AND REVENDA = :revenda";
            maoDeObraNaoConsideradaSG = this.DbContext.ExecuteScalar<string>(strSql, new {empresa, revenda });
            // A null parameter is replaced by a single space so that the Contains call below
            // always has a string to search.
            if (maoDeObraNaoConsideradaSG == null)
            {
                maoDeObraNaoConsideradaSG = " ";
            }

            // Unlike the parts query, this one has no returned-quantity or launch-type filter.
            // Every service line of the OS's 'G' requests is compared against RENNOTIA_SG_SERVICO.
            strSql = @"SELECT  DISTINCT oso.SERVICO Servico,
	                        os2.MAODEOBRA MaoDeObra,
	                        CASE
		                        WHEN (mss.SERVICO = oso.SERVICO) THEN 'S'
		                        ELSE 'N'
	                        END TemServico
                        FROM
	                        OFI_SOLICITACAO os
                        INNER JOIN OFI_ORDEM_SERVICO oos ON
	                        oos.EMPRESA = os.EMPRESA
	                        AND oos.REVENDA = os.REVENDA
	                        AND oos.CONTATO = os.CONTATO
                        INNER JOIN OFI_SERVICO_OS oso ON
	                        oso.EMPRESA = oos.EMPRESA
	                        AND oso.REVENDA = oos.REVENDA
	                        AND oso.NRO_OS = oos.NRO_OS
	                        AND oso.NRO_SOLICITACAO = os.NRO_SOLICITACAO
                        INNER JOIN OFI_SERVICO os2 ON
	                        os2.EMPRESA = oso.EMPRESA
	                        AND os2.SERVICO = oso.SERVICO
                        LEFT JOIN RENNOTIA_SG_SERVICO mss ON
	                        mss.EMPRESA = oso.EMPRESA
	                        AND mss.REVENDA = oso.REVENDA
	                        AND mss.NRO_OS = oso.NRO_OS
	                        AND mss.SERVICO = oso.SERVICO
                        WHERE
	                        os.EMPRESA = :empresa
	                        AND os.REVENDA = :revenda
	                        AND oos.NRO_OS = :nroOs
	                        AND os.TIPO_SERVICO_OS = 'G'
                        ORDER BY
	                        1,
	                        2";

            var retorno = this.DbContext.ObterLista<SgContemTodosServicosOs>(strSql, new { empresa, revenda, nroOs }, transaction);


            if (retorno != null)
            {
                retorno.ForEach(item =>
                {
                    var maoDeObra = item.MaoDeObra.ToString();
                    // Matching is a substring search of the parameter text. With "10;20",
                    // MaoDeObra 20 is skipped, while 30 is listed if its service is missing from
                    // the SG.
                    if (item.TemServico == 'N' && !maoDeObraNaoConsideradaSG.Contains(maoDeObra))
                    {
                        servicosFaltando = servicosFaltando += item.Servico.ToString() + "\r\n";
                    }
                });

                if (!String.IsNullOrEmpty(servicosFaltando))
                {
                    msg = "Serviços:\r\n" + servicosFaltando;
                }
                msg += "\r\n";
            }


            return msg;
        }

        /// <summary>
        /// Works as a two-step confirmation for rows with STATUS 'T'. A call with an empty answer
        /// throws a dialog exception, and a later call with "S" clears the transmission. Any other
        /// answer cancels. Rows with any other status return a message and change nothing.
        /// </summary>
        public string AlteraSgJaTransmitida(SgJaTransmitida request, IDbTransaction transaction = null)
        {
            var msg = ConsisteCapaEmpresaRevenda(request.Empresa, request.Revenda);
            if (request.NroOs == 0)
            {
                msg += "\r\n - Informe código da ordem de serviço.";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                msg = "Preencha os campos abaixo para realizar a atualização: " + msg;
                throw new BeltaroException(msg);
            }

            var param = new RennotiaSgCapaBaseModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                NroOs = request.NroOs
            };

            // This lookup uses a new instance built with the parameterless constructor, with no
            // transaction, instead of this instance's context.
            var oSg = new RennotiaSgCapaModulo().ObterRegistroRennotiaSgCapa(param, transaction: null);
            if (oSg == null)
            {
                msg = "Solicitação de garantia não encontrada: ";
                throw new BeltaroException(msg);
            }

            if (oSg.Status == 'T')
            {
                if (String.IsNullOrEmpty(request.PerguntaSgJaTransmitida))
                {
                    // A missing transmission date is formatted from DateTime's default, which is
                    // 01/01/0001.
                    var dtaTranmissao = oSg.DtaTransmissao.GetValueOrDefault().ToString("dd/MM/yyyy");

                    var msgConfirmationDialog =
                        ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                            $"Registro já transmitido em [{dtaTranmissao}].\r\nDesmarcar para retransmitir ?");
                    // The exception carries the DialogoDeConfirmacao status code and the yes/no
                    // question. The answer is expected back in PerguntaSgJaTransmitida on the next
                    // call.
                    throw new BeltaroException($"Operação necessita de confirmação",
                        statusCode: (int)ErroEnum.DialogoDeConfirmacao, dadosDialogConfirmation: msgConfirmationDialog);
                }
                else if (request.PerguntaSgJaTransmitida == "S")
                {

                    // Called without a transaction, and its result string is not used.
                    AlteraSgParaNaoTransmitida(request.Empresa, request.Revenda, request.NroOs);
                    return "Solitação de garantia foi liberada para alteração.";
                }
                else
                {
                    throw new BeltaroException($"Ação cancelada!");
                }
            }

            return "Solitação de garantia esta com status NÃO transmitida.";
        }

        /// <summary>
        /// Clears DTA_TRANSMISSAO and sets STATUS to 'N'. NUM_TRANSMISSAO is kept, so the next
        /// transmission continues the count from where it was.
        /// </summary>
        private string AlteraSgParaNaoTransmitida(int Empresa, int Revenda, int NroOs, IDbTransaction transaction = null)
        {
            var strSql = @"UPDATE RENNOTIA_SG_CAPA SET 
                           DTA_TRANSMISSAO = null, 
                           STATUS = 'N' 
                        WHERE EMPRESA = :empresa
					      AND REVENDA = :revenda
					      AND NRO_OS = :nroOs";
            try
            {
                if (DbContext.Execute(strSql, new { empresa = Empresa, revenda = Revenda, nroOs = NroOs },transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception exception)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_SG_CAPA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exception);
            }
        }

        /// <summary>
        /// Checks run in order: already transmitted, then defects present, and only then the
        /// delete. Either check throws before anything is removed.
        /// </summary>
        public string ExcluiRegistroRennotiaSgCapa(int Empresa, int Revenda, int NroOs, IDbTransaction transaction = null)
		{
            #region Verifica se ja foi transmitida
            var sqlSelect = @"SELECT DTA_TRANSMISSAO
								  FROM RENNOTIA_SG_CAPA
								 WHERE EMPRESA = :empresa
								   AND REVENDA = :revenda
								   AND NRO_OS = :nroOs";
			var dataTransmissao = this.DbContext.ExecuteScalar<DateTime>(sqlSelect, new {empresa = Empresa, revenda = Revenda, nroOs = NroOs});
			// A default DateTime has year 1 and passes this check. Any real stored date blocks the
			// deletion.
			if (dataTransmissao.Year > 1)
			{
				throw new BeltaroException($"Registro já transmitido em [{dataTransmissao}].");
			}
			#endregion
			string msginternal;

			#region NAO APAGA SE HOUVER DEFEITOS
			msginternal = $"Exclusão não permitida porque existe Defeitos cadastrados.";
			sqlSelect = @"SELECT COUNT(*) 
                           FROM RENNOTIA_SG_DEFEITO
                          WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND NRO_OS = :nroOs";
			// Only RENNOTIA_SG_DEFEITO is counted here. One defect row is enough to block the
			// deletion.
			if (this.DbContext.ExecuteScalar<int>(sqlSelect, new { empresa = Empresa, revenda = Revenda, nroOs = NroOs}) > 0)
			{
				throw new BeltaroException(msginternal);
			}
            #endregion

            var strSql = @"DELETE FROM RENNOTIA_SG_CAPA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs";
			try
			{
                // The model is used only to carry the three key values for :Empresa, :Revenda and
                // :NroOs.
                var rowCount = DbContext.Execute(strSql, new RennotiaSgCapaModel { Empresa = Empresa, Revenda = Revenda, NroOs = NroOs }, transaction);
                if (rowCount > 0)
				{
					return rowCount + " registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception exception)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'RENNOTIA_SG_CAPA'." + exception);
			}
		}

        #region Métodos auxiliares

        /// <summary>
        /// The parameters are int?, and null is not equal to 0. Only an explicit 0 adds a line; a
        /// null passes without a message.
        /// </summary>
        private static string ConsisteCapaEmpresaRevenda(int? empresa, int? revenda)
		{
			var msg = "";

			if (empresa == 0)
			{
				msg += "\r\n - Informe código da empresa.";
			}

			if (revenda == 0)
			{
				msg += "\r\n - Informe o código da revenda.";
			}
			return msg;
		}
		
		#endregion

		/// <summary>
		/// Returns headers that are marked to transmit (TRANSMITIR 'S') and have no transmission
		/// date, ordered by NRO_OS.
		/// </summary>
		public List<RennotiaSgCapaModel> ObterListaSolicitacaoGarantiaVega(int empresa, int revenda)
		{
		    var strSql = SqlRennotiaSgCapa(@" WHERE
	                                    EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda
	                                    AND DTA_TRANSMISSAO IS NULL
	                                    AND TRANSMITIR = 'S'
                                    ORDER BY
	                                    NRO_OS");

		    return DbContext.ObterLista<RennotiaSgCapaModel>(strSql, new{empresa, revenda});
        }

        /// <summary>
        /// The claimed total is parts (QTD_SG × VAL_UNITARIO) plus services (TEMPO × VALOR) plus
        /// additional VALOR, with each empty sum counted as 0. Example: 2×50, 1.5×80 and 30 give
        /// parts 100, services 120, additional 30, total 250. QtdDefeitos counts the matching
        /// defect rows and is 0 when there are none. The header is found only when its NRO_SG
        /// equals the OS number.
        /// </summary>
        public TotaisSgModel ObterTotaisSg(int empresa, int revenda, int nroOs)
        {
            var strSql = @"Select coalesce((select sum(MSI.QTD_SG * MSI.VAL_UNITARIO)
                                            from RENNOTIA_SG_ITEM MSI
                                           where MSI.EMPRESA = :empresa
                                             and MSI.REVENDA = :revenda
                                             and MSI.NRO_OS  = :nroOs),0) +
                                coalesce((select sum(MSS.TEMPO * MSS.VALOR)
                                            from RENNOTIA_SG_SERVICO MSS
                                           where MSS.EMPRESA = :empresa
                                             and MSS.REVENDA = :revenda
                                             and MSS.NRO_OS  = :nroOs),0) +
                                coalesce((select sum(MSA.VALOR)
                                            from RENNOTIA_SG_ADICIONAL MSA
                                           where MSA.EMPRESA = :empresa
                                             and MSA.REVENDA = :revenda 
                                             and MSA.NRO_OS  = :nroOs),0) ValTotReclamadoSg,
                                coalesce((select sum(MSI.QTD_SG * MSI.VAL_UNITARIO)
                                            from RENNOTIA_SG_ITEM MSI
                                           where MSI.EMPRESA = :empresa
                                             and MSI.REVENDA = :revenda
                                             and MSI.NRO_OS  = :nroOs),0) ValTotPecas,
                                coalesce((select sum(MSS.TEMPO * MSS.VALOR)
                                            from RENNOTIA_SG_SERVICO MSS
                                           where MSS.EMPRESA = :empresa
                                             and MSS.REVENDA = :revenda
                                             and MSS.NRO_OS  = :nroOs),0) ValTotServicos,
                                coalesce((select sum(MSA.VALOR)
                                            from RENNOTIA_SG_ADICIONAL MSA
                                           where MSA.EMPRESA = :empresa
                                             and MSA.REVENDA = :revenda
                                             and MSA.NRO_OS  = :nroOs),0) ValTotAdicional,
                                count(MSD.NRO_OS) QtdDefeitos
                          from RENNOTIA_SG_CAPA MSC
                               left join RENNOTIA_SG_DEFEITO MSD 
                            on (MSC.EMPRESA = MSD.EMPRESA
                           and  MSC.REVENDA = MSD.REVENDA
                           and  MSC.NRO_OS  = MSD.NRO_OS)
                         where MSC.EMPRESA = :empresa
                           and MSC.REVENDA = :revenda
                           and MSC.NRO_OS  = :nroOs
                           and MSC.NRO_SG  = :nroOs
                         group by MSC.EMPRESA,
                                  MSC.REVENDA,
                                  MSC.NRO_OS,
                                  MSC.NRO_SG";

            return DbContext.Obter<TotaisSgModel>(strSql, new {empresa, revenda, nroOs});

        }

        /// <summary>
        /// Sets STATUS to 'T', the date to today, and NUM_TRANSMISSAO to the row's own stored value
        /// plus one, with null counting as 0: null gives 1, and 2 gives 3.
        /// </summary>
        public void AtualizarRegistroTransmitido(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var strSql = @"Update RENNOTIA_SG_CAPA
                           set STATUS          = 'T',
                               DTA_TRANSMISSAO = :dtaTransmissao,
                               NUM_TRANSMISSAO = (Select max(coalesce(NUM_TRANSMISSAO,0)) + 1
                                                    from RENNOTIA_SG_CAPA
                                                   where EMPRESA = :empresa
                                                     and REVENDA = :revenda
                                                     and NRO_OS  = :nroOs)
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs";

            // DateTime.Now.Date drops the time part, so the stored date has midnight as its time.
            DbContext.Execute(strSql, new {empresa, revenda, nroOs, dtaTransmissao = DateTime.Now.Date}, transaction);
        }
	}
}
