/*
 * Assembles the per-order data for the CK6 export from the database: the list of orders to report,
 * the parts and labour lines of one order, and the vehicle, customer, address and contact header.
 * Each Obter method takes its SQL from the matching ObterQuery method and runs it through
 * DbContext with _parametrosAutoService.Empresa, _parametrosAutoService.Revenda and the order
 * number. The parts and labour readers cut each net value to two decimals and store a running
 * total on every row. Validation problems are appended to a StringBuilder and returned in a Tuple
 * next to the data, so the caller decides what to do with them. Several queries switch SQL syntax
 * between SQL Server and Oracle.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MelveLin.Fabrica.VW.Modulo
{
    public partial class AutoserviceModulo : BaseModulo
    {
        /// <summary>
        /// Returns the parts lines of one order plus a validation text. The text is empty when
        /// there are no rows or every row has a part number and a quantity. Each failing row adds
        /// its message again, with a trailing ", " and nothing that identifies the row.
        /// </summary>
        private Tuple<List<Ck6021>, string> ObterListaCk6021(string nroOrdemServico)
        {
            StringBuilder msgValidacao = new StringBuilder();
            List<Ck6021> listaCk6021 = new List<Ck6021>();

            string sql = ObterQueryCK6021();

            // The running total starts at 0 as a nullable decimal. The addition below is lifted,
            // so a row whose VlrTotalLiqPeca is null turns the total into null, and it stays null
            // for every later row.
            decimal? acumulador = default(decimal);

            // The property names of the anonymous object are the values bound to the :CodEmpresa,
            // :CodRevenda and :NroOrdemServico placeholders in the query.
            listaCk6021 = DbContext.ObterLista<Ck6021>(sql, new
            {
                CodEmpresa = _parametrosAutoService.Empresa,
                CodRevenda = _parametrosAutoService.Revenda,
                NroOrdemServico = nroOrdemServico,
            });

            if (listaCk6021.Any())
            {
                foreach (Ck6021 ck6021 in listaCk6021)
                {
                    if (string.IsNullOrEmpty(ck6021.NumeroPeca))
                    {
                        msgValidacao.Append("Número da peça não informado, ");
                    }
                    if (ck6021.QuantidadePeca == null)
                    {
                        msgValidacao.Append("Quantidade da peça não informada, ");
                    }
                    if (ck6021.VlrTotalLiqPeca != null)
                    {
                        // The query already casts this value to numeric(11,2). This second pass
                        // through Trunca(2) keeps the stored value, and so the running total, at
                        // two decimals.
                        ck6021.VlrTotalLiqPeca = ck6021.VlrTotalLiqPeca.Value.Trunca(2);
                    }

                    // Each row carries the cumulative value up to and including itself, in query
                    // order. For example, rows of 10.50 and 20.25 get 10.50 and 30.75.
                    acumulador += ck6021.VlrTotalLiqPeca;
                    ck6021.VlrAcumuladoPecas = acumulador;

                    List<string> codigoPromocao = new List<string>();
                    ck6021.CodigoPromocional = new List<string>();

                    // The comma-separated promotional code text becomes a list: "A,B" gives
                    // ["A","B"], and null or "" gives an empty list. The parts are not trimmed, so
                    // "A, B" gives "A" and " B".
                    if (!string.IsNullOrEmpty(ck6021.CodPromocional))
                    {
                        codigoPromocao = ck6021.CodPromocional.Split(',').ToList();
                    }
                    ck6021.CodigoPromocional = codigoPromocao;
                }
            }

            return new Tuple<List<Ck6021>, string>(listaCk6021, msgValidacao.ToString());
        }

        /// <summary>
        /// Labour counterpart of ObterListaCk6021 with the same two-decimal cut and running total,
        /// but with no validation text. A null VlrTotalLiqMaoDeObra likewise makes this and every
        /// later cumulative value null.
        /// </summary>
        private List<Ck6031> ObterListaCk6031(string nroOrdemServico)
        {
            List<Ck6031> listaCK6031 = new List<Ck6031>();

            string sql = ObterQueryCk6031();

            decimal? acumulador = default(decimal);

            listaCK6031 = DbContext.ObterLista<Ck6031>(sql, new
            {
                CodEmpresa = _parametrosAutoService.Empresa,
                CodRevenda = _parametrosAutoService.Revenda,
                NroOrdemServico = nroOrdemServico,
            });

            if (listaCK6031.Any())
            {
                foreach (Ck6031 ck6031 in listaCK6031)
                {
                    if (ck6031.VlrTotalLiqMaoDeObra != null)
                    {
                        ck6031.VlrTotalLiqMaoDeObra = ck6031.VlrTotalLiqMaoDeObra.Value.Trunca(2);
                    }

                    acumulador += ck6031.VlrTotalLiqMaoDeObra;
                    ck6031.VlrAcumuladoMaoDeObra = acumulador;
                }
            }

            return listaCK6031;
        }

        /// <summary>
        /// Builds the vehicle and customer header of one order and collects the validation messages
        /// for it. Messages are appended in field order: chassis, name, person type, CPF/CNPJ,
        /// address, then municipality, UF and CEP.
        /// </summary>
        private Tuple<Ck6041, string> ObterCk6041(string nroOrdemServico)
        {
            StringBuilder msgValidacao = new StringBuilder();

            string sql = ObterQuery41e42();

            Ck6041E42Model ck6041E42Model = DbContext.Obter<Ck6041E42Model>(sql, new
            {
                CodEmpresa = _parametrosAutoService.Empresa,
                CodRevenda = _parametrosAutoService.Revenda,
                NroOrdemServico = nroOrdemServico,
            });

            // The object is created before the query result is checked, so the caller always
            // receives a non-null Ck6041. It stays empty, with an empty message, when the model is
            // null.
            Ck6041 ck6041 = new Ck6041();

            if (ck6041E42Model != null)
            {
                // ValidaCampo gets the value, a readable label for the message and a length (17
                // for the chassis, 70 for the name).
                msgValidacao.Append(ValidaCampo(ck6041E42Model.NroChassiVeiculo, "Número do chassi do veículo", 17));
                ck6041.NroChassiVeiculo = ck6041E42Model.NroChassiVeiculo;
                ck6041.PlacaVeiculo = ck6041E42Model.PlacaVeiculo;
                ck6041.QuilometragemVeiculo = ck6041E42Model.QuilometragemVeiculo;
                msgValidacao.Append(ValidaCampo(ck6041E42Model.NomeCliente, "Nome do cliente", 70));
                ck6041.NomeCliente = ck6041E42Model.NomeCliente;
                msgValidacao.Append(ValidaCampo(ck6041E42Model.Indicador, "Indicador de tipo de pessoa (F/J)", 1));
                ck6041.Indicador = ck6041E42Model.Indicador;
                // CPF/CNPJ is validated against the person-type indicator, which the query
                // restricts to 'F', 'J' or 'E'.
                msgValidacao.Append(ValidaCpfCnpj(ck6041E42Model.CpfCnpj, ck6041E42Model.Indicador));
                ck6041.CpfCnpj = ck6041E42Model.CpfCnpj;

                msgValidacao.Append(ValidaCampo(ck6041E42Model.Endereco, "Endereço", 70));
                ck6041.Endereco = ck6041E42Model.Endereco;

                // Numero is not copied directly. It is the result of ValidaNumeroEndereco over the
                // street and the number, and nothing is added to the message here.
                ck6041.Numero = ValidaNumeroEndereco(ck6041E42Model.Endereco, ck6041E42Model.Numero);
                // Null complement and neighbourhood become empty strings. A null street, by
                // contrast, is copied as it is and only reported through ValidaCampo.
                ck6041.Complemento = ck6041E42Model.Complemento == null ? "" : ck6041E42Model.Complemento;
                ck6041.Bairro = ck6041E42Model.Bairro == null ? "" : ck6041E42Model.Bairro;

                // Ck6042 is built from the same query row. It replaces a null municipality with
                // placeholder text, but the validations below still check the raw Municipio, Uf
                // and Cep values.
                ck6041.DadosEnderecoCk6042 = ObterCk6042(ck6041E42Model);

                msgValidacao.Append(ValidaCampo(ck6041E42Model.Municipio, "Município", 50));
                msgValidacao.Append(ValidaCampo(ck6041E42Model.Uf, "UF", 2));
                msgValidacao.Append(ValidaCampo(ck6041E42Model.Cep, "CEP", 8));
            }

            return new Tuple<Ck6041, string>(ck6041, msgValidacao.ToString());
        }

        /// <summary>
        /// Builds the address and contact part of the header. The phone and e-mail lists are filled
        /// only when at least one number or address is non-empty. Otherwise they keep whatever
        /// default Ck6042 gives them.
        /// </summary>
        private Ck6042 ObterCk6042(Ck6041E42Model dados)
        {
            Ck6042 ck6042 = new Ck6042()
            {
                Municipio = dados.Municipio == null ? "sem municipio informado" : dados.Municipio,
                Uf = dados.Uf,
                Cep = dados.Cep,
            };

            if (!string.IsNullOrEmpty(dados.TelefoneCelular) || !string.IsNullOrEmpty(dados.TelefoneResidencial) || !string.IsNullOrEmpty(dados.TelefoneComercial))
            {
                // Every consent flag is true only for an exact "S". null, "N" and lowercase "s"
                // all give false. The commercial-phone columns end in TelComer in the query model
                // and TelCom here.
                TelefoneTeltaRaModel telefoneTeltaRaModel = new TelefoneTeltaRaModel()
                {
                    TelefoneCelular = dados.TelefoneCelular,
                    AutorizaPesquisaCelular = dados.AutorizaPesquisaCelular == "S",
                    AutorizaContatoCelular = dados.AutorizaContatoCelular == "S",
                    TelefoneResidencial = dados.TelefoneResidencial,
                    AutorizaPesquisaTelRes = dados.AutorizaPesquisaTelRes == "S",
                    AutorizaContatoTelRes = dados.AutorizaContatoTelRes == "S",
                    TelefoneComercial = dados.TelefoneComercial,
                    AutorizaPesquisaTelCom = dados.AutorizaPesquisaTelComer == "S",
                    AutorizaContatoTelCom = dados.AutorizaContatoTelComer == "S",
                };

                ck6042.ListaTelefones = PreencherListaTelefones(telefoneTeltaRaModel);
            }

            if (!string.IsNullOrEmpty(dados.EmailPessoal) || !string.IsNullOrEmpty(dados.EmailTrabalho))
            {
                EmailTeltaRaModel emailTeltaRaModel = new EmailTeltaRaModel()
                {
                    EmailPessoal = dados.EmailPessoal,
                    AutorizaPesquisaEmailPes = dados.AutorizaPesquisaEmailPes == "S",
                    AutorizaContatoEmailPes = dados.AutorizaContatoEmailPes == "S",
                    EmailTrabalho = dados.EmailTrabalho,
                    AutorizaPesquisaEmailTrab = dados.AutorizaPesquisaEmailTrab == "S",
                    AutorizaContatoEmailTrab = dados.AutorizaContatoEmailTrab == "S",
                };

                ck6042.ListaEmail = PreencherListaEmails(emailTeltaRaModel);
            }

            return ck6042;
        }

        /// <summary>
        /// Lists the orders to report as the UNION of two selects. The first takes orders
        /// changed since the last send and skips situation 7. The second takes orders whose CK6 log
        /// entry is 'N' or 'P', whatever their date or situation. An order that matches both
        /// selects is returned once.
        /// </summary>
        private string ObterQueryCk6011()
        {
            // The database type selects how CNPUtils.DataHoraPSql writes the date literal that is
            // embedded in the SQL text.
            string tipoBanco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // FontePagadora is the first non-null of the external, dealer, internal and warranty
            // payment sources. DtFechamentoOrdemServico returns DTA_ULTIMA_ALTERACAO, not
            // DTA_ENCERRAMENTO, and only when the closing date is set and differs from it;
            // otherwise it is null. Without a last CK6 send date, DateTime.Now is used, so only
            // orders changed from now on qualify.
            string sql = "SELECT	VWB.NUMERO_DN           AS NumeroDn, \n		                            OOS.NRO_OS              AS NumeroOrdemServico,\n		                            OOS.DTA_EMISSAO         AS DtAberturaOrdemServico,\n                                    OOS.SITUACAO_OS         AS SituacaoOS,     \n		                            OOS.DTA_ULTIMA_ALTERACAO AS DtUltimaAlteracao, \n		                            CASE WHEN COALESCE(DTA_ENCERRAMENTO,DTA_ULTIMA_ALTERACAO) <> DTA_ULTIMA_ALTERACAO \n                                          THEN DTA_ULTIMA_ALTERACAO \n                                    END AS DtFechamentoOrdemServico,\n		                            COALESCE(OOS.FONTE_PAGADORA_EXT, OOS.FONTE_PAGADORA_REV, OOS.FONTE_PAGADORA_INT, OOS.FONTE_PAGADORA_GAR) AS FontePagadora,\n                                    OOS.CONTATO AS CodContato\n                           FROM  OFI_ORDEM_SERVICO OOS \n                                  INNER JOIN VWB_PARAMETRO VWB ON (OOS.EMPRESA = VWB.EMPRESA AND OOS.REVENDA = VWB.REVENDA)\n                           WHERE OOS.EMPRESA = :CodEmpresa \n                             AND OOS.REVENDA = :CodRevenda \n                             AND OOS.SITUACAO_OS <> 7\n                             AND (OOS.DTA_ULTIMA_ALTERACAO >= " + CNPUtils.DataHoraPSql(_parametrosAutoService.UltEnvioCk6 != null ? _parametrosAutoService.UltEnvioCk6.Value : DateTime.Now, tipoBanco) + " )";

            // Without retransmission, orders that already have a successful CK6 log entry at
            // situation 9 are excluded. The same filter is added to each branch because a WHERE
            // clause in one select does not apply across UNION.
            if (_parametrosAutoService.RetransmissaoCK6 == "N")
            {
                sql += "  AND  (NOT EXISTS (SELECT 1\n                                                   FROM SIS_LOG_DETALHADO sld \n                                                   WHERE OOS.EMPRESA = SLD.EMPRESA \n                                                     AND OOS.REVENDA = SLD.REVENDA \n                                                     AND OOS.NRO_OS  = SLD.NRO_OS\n                                                     AND SLD.INTERFACE = 'CK6'\n                                                     AND COALESCE(SLD.SITUACAO_OS,0) = 9\n                                                     AND SLD.SITUACAO = 'S'))";
            }

            // UNION removes duplicates by comparing whole rows. Both selects must keep the same
            // columns in the same order, or the merge fails or stops collapsing matching orders.
            sql += "    UNION ";

            // The column list repeats the first select exactly, which UNION requires.
            sql += "SELECT	VWB.NUMERO_DN           AS NumeroDn, \n		                            OOS.NRO_OS              AS NumeroOrdemServico,\n		                            OOS.DTA_EMISSAO         AS DtAberturaOrdemServico,\n                                    OOS.SITUACAO_OS         AS SituacaoOS,     \n		                            OOS.DTA_ULTIMA_ALTERACAO AS DtUltimaAlteracao, \n		                            CASE WHEN COALESCE(DTA_ENCERRAMENTO,DTA_ULTIMA_ALTERACAO) <> DTA_ULTIMA_ALTERACAO \n                                          THEN DTA_ULTIMA_ALTERACAO \n                                    END AS DtFechamentoOrdemServico,\n		                            COALESCE(OOS.FONTE_PAGADORA_EXT, OOS.FONTE_PAGADORA_REV, OOS.FONTE_PAGADORA_INT, OOS.FONTE_PAGADORA_GAR) AS FontePagadora,\n                                    OOS.CONTATO AS CodContato\n                           FROM  OFI_ORDEM_SERVICO OOS \n                                  INNER JOIN VWB_PARAMETRO VWB ON (OOS.EMPRESA = VWB.EMPRESA AND OOS.REVENDA = VWB.REVENDA)\n                           WHERE OOS.EMPRESA = :CodEmpresa \n                                  AND OOS.REVENDA = :CodRevenda \n                                  AND (EXISTS (SELECT 1\n                                               FROM SIS_LOG_DETALHADO sld\n                                               WHERE OOS.EMPRESA = SLD.EMPRESA\n                                                 AND OOS.REVENDA = SLD.REVENDA\n                                                 AND OOS.NRO_OS = SLD.NRO_OS\n                                                 AND SLD.INTERFACE = 'CK6'\n                                                 AND SLD.SITUACAO IN('N', 'P')))";

            if (_parametrosAutoService.RetransmissaoCK6 == "N")
            {
                sql += "  AND  (NOT EXISTS (SELECT 1\n                                                   FROM SIS_LOG_DETALHADO sld \n                                                   WHERE OOS.EMPRESA = SLD.EMPRESA \n                                                     AND OOS.REVENDA = SLD.REVENDA \n                                                     AND OOS.NRO_OS  = SLD.NRO_OS\n                                                     AND SLD.INTERFACE = 'CK6'\n                                                     AND COALESCE(SLD.SITUACAO_OS,0) = 9\n                                                     AND SLD.SITUACAO = 'S'))";
            }

            return sql;
        }

        /// <summary>
        /// Parts query. The net value is unit price × quantity − discount − (IRRF discount + PIS ST
        /// + COFINS ST + CSLL), with nulls counted as 0. For example, 100 × 2 − 10 − (0 + 1 + 2 +
        /// 3) = 184.
        /// </summary>
        private string ObterQueryCK6021()
        {
            string sql = "SELECT PIE.ITEM_ESTOQUE_PUB AS NumeroPeca,\n		                    PIE.DES_ITEM_ESTOQUE AS DescricaoPeca,\n		                    OPO.QUANTIDADE AS QuantidadePeca, ";
            // SQL Server rounds to two decimals and Oracle truncates, so a third decimal can
            // differ: 12.345 becomes 12.35 on SQL Server and 12.34 on Oracle.
            if (DbContext.IsSqlServer())
            {
                // CodPromocional is the MAX of the manufacturer codes of the promotions whose
                // start and end dates include the requisition date. The subquery therefore gives
                // one value or null, and the C# split yields more than one code only if that value
                // holds commas.
                sql += @" cast(ROUND((OPO.VAL_UNITARIO * OPO.QUANTIDADE - COALESCE(OPO.VAL_DESCONTO,0)) - (COALESCE(OPO.VAL_DESCONTO_IRRF,0) + COALESCE(OPO.VAL_PIS_ST,0) + COALESCE(OPO.VAL_COFINS_ST, 0) + COALESCE(OPO.VAL_CSLL, 0) ), 2) as numeric(11,2)) AS VlrTotalLiqPeca,  
                            (SELECT MAX(PPR.CODIGO_FABRICANTE)
                            FROM PEC_ITEM_PROMOCAO PIP, PEC_PROMOCAO PPR
                            WHERE PIP.EMPRESA = OPO.EMPRESA AND PIP.REVENDA = OPO.REVENDA AND PIP.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE
                                AND PIP.EMPRESA = PPR.EMPRESA AND PIP.REVENDA = PPR.REVENDA AND PIP.PROMOCAO = PPR.PROMOCAO
                                AND (OPO.DTA_REQUISICAO >= PPR.DTA_INICIO AND OPO.DTA_REQUISICAO <= PPR.DTA_FIM)
                                AND EXISTS (SELECT 1 FROM GER_DEPARTAMENTO DEP WHERE DEP.EMPRESA = OA.EMPRESA AND DEP.REVENDA = OA.REVENDA AND DEP.DEPARTAMENTO = OA.DEPARTAMENTO)
                            ) AS CodPromocional ";
            }
            else
            {
                sql += @" cast(TRUNC((OPO.VAL_UNITARIO * OPO.QUANTIDADE - COALESCE(OPO.VAL_DESCONTO,0)) - (COALESCE(OPO.VAL_DESCONTO_IRRF,0) + COALESCE(OPO.VAL_PIS_ST,0) + COALESCE(OPO.VAL_COFINS_ST, 0) + COALESCE(OPO.VAL_CSLL, 0) ), 2) as numeric(11,2)) AS VlrTotalLiqPeca,  
                           (SELECT MAX(PPR.CODIGO_FABRICANTE)
                            FROM PEC_ITEM_PROMOCAO PIP, PEC_PROMOCAO PPR
                            WHERE PIP.EMPRESA = OPO.EMPRESA AND PIP.REVENDA = OPO.REVENDA AND PIP.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE
	                            AND PIP.EMPRESA = PPR.EMPRESA AND PIP.REVENDA = PPR.REVENDA AND PIP.PROMOCAO = PPR.PROMOCAO
	                            AND (OPO.DTA_REQUISICAO >= PPR.DTA_INICIO AND OPO.DTA_REQUISICAO <= PPR.DTA_FIM)
	                            AND EXISTS (SELECT 1 FROM GER_DEPARTAMENTO DEP WHERE DEP.EMPRESA = OA.EMPRESA AND DEP.REVENDA = OA.REVENDA AND DEP.DEPARTAMENTO = OA.DEPARTAMENTO )
                            ) AS CodPromocional ";
            }

            // The inner join to OFI_ATENDIMENTO drops any part line whose order has no matching
            // attendance record. The stock item join matches on company and item only, not on
            // dealer.
            sql += @" FROM OFI_PECA_OS OPO
	                    INNER JOIN PEC_ITEM_ESTOQUE PIE ON (OPO.EMPRESA = PIE.EMPRESA AND OPO.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                        INNER JOIN OFI_ORDEM_SERVICO OOS ON (OPO.EMPRESA = OOS.EMPRESA AND OPO.REVENDA = OOS.REVENDA AND OPO.NRO_OS = OOS.NRO_OS)
                        INNER JOIN OFI_ATENDIMENTO OA ON (OOS.EMPRESA = OA.EMPRESA AND OOS.REVENDA = OA.REVENDA AND OOS.CONTATO = OA.CONTATO)
                    WHERE OPO.EMPRESA= :CodEmpresa AND OPO.REVENDA = :CodRevenda AND OPO.NRO_OS = :NroOrdemServico ";

            return sql;
        }

        /// <summary>
        /// Labour query. TipoServico is '2' for service categories identified as F, P, U or Z, and
        /// '1' for any other value, including null.
        /// </summary>
        private string ObterQueryCk6031()
        {
            string sql = @"SELECT OMO.MAODEOBRA AS Cos, 
                                 CASE WHEN OCS.IDENTIFICACAO in ('F','P','U','Z') THEN '2' 
                                 ELSE '1'
	                             END AS TipoServico,
		                         OMO.DES_RESUMIDA AS DescricaoServico,
		                         OSO.QUANTIDADE AS HoraVendida, ";

            // The net labour value is service price × quantity − (discount + PIS ST + COFINS ST +
            // CSLL), with nulls as 0, rounded on SQL Server and truncated on Oracle. For example,
            // 80 × 1.5 − (5 + 0 + 0 + 0) = 115.
            if (DbContext.IsSqlServer())
            {
                sql += @" cast(ROUND((OSO.VAL_SERVICO * OSO.QUANTIDADE) - (COALESCE(OSO.VAL_DESCONTO,0) + COALESCE(OSO.VAL_PIS_ST,0) + COALESCE(OSO.VAL_COFINS_ST, 0) + COALESCE(OSO.VAL_CSLL, 0)),2) as numeric(11,2)) VlrTotalLiqMaoDeObra ";
            }
            else
            {
                sql += @" cast(TRUNC((OSO.VAL_SERVICO * OSO.QUANTIDADE) - (COALESCE(OSO.VAL_DESCONTO,0) + COALESCE(OSO.VAL_PIS_ST,0) + COALESCE(OSO.VAL_COFINS_ST, 0) + COALESCE(OSO.VAL_CSLL, 0)),2) as numeric(11,2)) VlrTotalLiqMaoDeObra ";
            }

            sql += @"  FROM OFI_SERVICO_OS OSO
	                    INNER JOIN OFI_SERVICO OSV ON (OSO.EMPRESA = OSV.EMPRESA AND OSO.SERVICO = OSV.SERVICO)
	                    INNER JOIN OFI_MAODEOBRA OMO ON (OSV.EMPRESA   = OMO.EMPRESA AND  OSV.MAODEOBRA = OMO.MAODEOBRA)
                        INNER JOIN OFI_CATEGORIA_SERVICO OCS ON (OCS.EMPRESA = OSV.EMPRESA AND OCS.CATEGORIA_SERVICO = OSV.CATEGORIA_SERVICO)
                    WHERE OSO.EMPRESA = :CodEmpresa AND OSO.REVENDA = :CodRevenda AND OSO.NRO_OS = :NroOrdemServico";
            return sql;
        }

        /// <summary>
        /// Header query for one order. The customer is the one recorded as the invoice client on
        /// the order's attendance record. Any FISJUR value other than 'F' or 'J' gives the
        /// indicator 'E'.
        /// </summary>
        private string ObterQuery41e42()
        {

            string sql = @"SELECT  OAT.CHASSI                AS NroChassiVeiculo,
		                          OAT.PLACA                 AS PlacaVeiculo,
		                          OAT.KILOMETRAGEM          AS QuilometragemVeiculo,
		                          FCC.NOME                  AS NomeCliente,
                                  CASE WHEN FCC.FISJUR = 'F' THEN 'F' WHEN FCC.FISJUR = 'J' THEN 'J' ELSE 'E' END AS Indicador,
                                  FCC.NUMERO_ENTREGA        AS Numero, 
                                  FCC.LOGRADOURO_ENTREGA    AS Endereco, 
                                  FCC.COMPLEMENTO_ENTREGA   AS Complemento, 
                                  FCC.BAIRRO_ENTREGA        AS Bairro,
                                  FCC.MUNICIPIO_ENTREGA     AS Municipio, 
                                  FCC.UF_ENTREGA            AS UF, 
                                  FCC.CEP_ENTREGA           AS CEP, 
                                  FCC.E_MAIL_CASA                               AS EmailPessoal,  
                                  FCC.E_MAIL_CASA_ACEITA_CONTATO				AS AutorizaContatoEmailPes,
                                  FCC.E_MAIL_CASA_ACEITA_PESQUISA				AS AutorizaPesquisaEmailPes,
                                  FCC.E_MAIL_TRABALHO                           AS EmailTrabalho, 
                                  FCC.E_MAIL_TRAB_ACEITA_CONTATO				AS AutorizaContatoEmailTrab,
                                  FCC.E_MAIL_TRAB_ACEITA_PESQUISA				AS AutorizaPesquisaEmailTrab,  ";

            // Only Oracle uses ||, and every other database goes through CONCAT. Both treat a null
            // part as empty. If both parts are null, Oracle gives null and CONCAT gives "", and
            // IsNullOrEmpty in ObterCk6042 treats either result as no phone.
            if (DbContext.IsOracle())
            {
                // For a legal entity the document comes from FAT_PESSOA_JURIDICA; otherwise the
                // CPF from FAT_PESSOA_FISICA is cast to text so both branches return the same
                // type.
                sql += @"       CASE WHEN FCC.FISJUR = 'J' THEN FPJ.CGC ELSE CAST(FPF.CPF AS varchar2(20)) END AS CpfCnpj, 
                                  FCC.DDD_TELEFONE || FCC.TELEFONE              AS TelefoneResidencial,                                  
                                  FCC.DDD_CELULAR || FCC.CELULAR                AS TelefoneCelular,
                                  FPF.DDD_COMERCIAL || FPF.TELEFONE_COMERCIAL   AS TelefoneComercial,
                         ";
            }
            else
            {
                sql += @"       CASE WHEN FCC.FISJUR = 'J' THEN FPJ.CGC ELSE CAST(FPF.CPF AS varchar(20)) END AS CpfCnpj, 
                                  CONCAT(FCC.DDD_TELEFONE, FCC.TELEFONE)    AS TelefoneResidencial,
                                  CONCAT(FCC.DDD_CELULAR, FCC.CELULAR)      AS TelefoneCelular,
                                  CONCAT(FPF.DDD_COMERCIAL, FPF.TELEFONE_COMERCIAL) AS TelefoneComercial,
                         ";
            }

            // Individual and legal-entity data come through left joins, so a customer missing from
            // either table still returns a row, with null commercial phone, consent flags and
            // document. The attendance and customer joins are inner joins, so an order without
            // them returns no row.
            sql += @"           FCC.TELEFONE_ACEITA_CONTATO					AS AutorizaContatoTelRes,
                                  FCC.TELEFONE_ACEITA_PESQUISA					AS AutorizaPesquisaTelRes,
                                  FCC.CELULAR_ACEITA_CONTATO					AS AutorizaContatoCelular,
                                  FCC.CELULAR_ACEITA_PESQUISA					AS AutorizaPesquisaCelular,
                                  FPF.COMERCIAL_ACEITA_CONTATO					AS AutorizaContatoTelComer,
                                  FPF.COMERCIAL_ACEITA_PESQUISA				    AS AutorizaPesquisaTelComer
                       FROM OFI_ORDEM_SERVICO OOS
	                                INNER JOIN OFI_ATENDIMENTO OAT ON (OOS.EMPRESA = OAT.EMPRESA AND OOS.REVENDA = OAT.REVENDA AND OOS.CONTATO = OAT.CONTATO)
	                                INNER JOIN FAT_CLIENTE FCC ON (OAT.CLIENTE_EMISSAO_NF = FCC.CLIENTE)
                                    LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON(FCC.CLIENTE = FPF.CLIENTE)
                                    LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON(FCC.CLIENTE = FPJ.CLIENTE)
                       WHERE OOS.EMPRESA = :CodEmpresa AND OOS.REVENDA = :CodRevenda AND OOS.NRO_OS = :NroOrdemServico";

            return sql;
        }

    }
}
