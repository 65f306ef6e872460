/*
 * Reads PPS data from the database and calls the external PPS chassis-validation REST service.
 * DadosPps and LoginVW build SQL text, embed request values through EscapaSql, run it on the
 * shared Conexao instance, and store the result in the dataSet property before returning it.
 * ValidaChassiPps depends on LoginVW: it takes the PPS user and password from the first returned
 * row, adds the chassis, and posts the body as JSON. VerificaServicoSolicitacao reads
 * ILS_PPSVW_SERVICOS through the base DbContext and reports whether any service description
 * matches the given text.
 */
using Dapper;
using MelveLin.DTO.Models.Oficina;
using static MelveLin.DTO.Models.Oficina.PpsVwModel;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public class PpsVWModulo :BaseModulo
    {
        /// <summary>
        /// Holds the result of the most recent DadosPps or LoginVW call on this instance, so each
        /// call overwrites the previous one.
        /// </summary>
        public System.Data.DataSet dataSet { get; private set; }

        #region Metodos
        /// <summary>
        /// Returns the dealership, PPS credentials, billing customer, and vehicle data for one
        /// contact, selected by empresa, revenda and contato. Vehicle, colour and person/company
        /// columns come through LEFT JOINs, so they are null when no match exists. One row is
        /// returned for each matching OFI_ATENDIMENTO row.
        /// </summary>
        public System.Data.DataSet DadosPps(IdentificacaoPps Dados)
        {
            string query = $"select GR.EMPRESA,\n" +
                                    "       GR.REVENDA,\n" +
                                    "       GR.NOME_FANTASIA,\n" +
                                    "       GR.CNPJ AS CNPJ_REVENDA,\n" +
                                    "       VWP.NUMERO_DN,\n" +
                                    "       VWP.USUARIO_PPS AS VW_USER,\n" +
                                    "       VWP.SENHA_PPS AS VW_PASSWORD,\n" +
                                    "       CCC.CONTATO,\n" +
                                    "       FC.CLIENTE as fat_cliente,\n" +
                                    "       FC.NOME as fat_nome,\n" +
                                    "       FC.TIPOCLI as fat_tipocli,\n" +
                                    "       FPF.CPF as fat_cpf,\n" +
                                    "       FPJ.CGC as fat_cnpj,\n" +
                                    "       FC.TIPOVIA_ENTREGA as fat_tipovia_entrega,\n" +
                                    "       FC.LOGRADOURO_ENTREGA as fat_logradouro_entrega,\n" +
                                    "       FC.COMPLEMENTO_ENTREGA as fat_complemento_entrega,\n" +
                                    "       FC.NUMERO_ENTREGA as fat_numero_entrega,\n" +
                                    "       FC.BAIRRO_ENTREGA as fat_bairro_entrega,\n" +
                                    "       FC.MUNICIPIO_ENTREGA as fat_municipio_entrega,\n" +
                                    "       FC.UF_ENTREGA as fat_uf_entrega,\n" +
                                    "       FC.CEP_ENTREGA as fat_cep_entrega,\n" +
                                    "       FC.DDD_TELEFONE as fat_ddd_telefone,\n" +
                                    "       FC.TELEFONE as fat_telefone,\n" +
                                    "       FC.DDD_CELULAR as fat_ddd_celular,\n" +
                                    "       FC.CELULAR as fat_celular,\n" +
                                    "       coalesce(FC.E_MAIL_CASA, FC.E_MAIL_TRABALHO) as fat_e_mail_casa,\n" +
                                    "       OA.CHASSI,\n" +
                                    "       OFS.RENAVAM,\n" +
                                    "       OFS.PLACA,\n" +
                                    "       OFS.MODELO,\n" +
                                    "       OFS.ANO_FABRICACAO,\n" +
                                    "       OFS.ANO_MODELO,\n" +
                                    "       OFS.KM_ATUAL,\n" +
                                    "       VC.DES_COR   \n" +
                                    $"  FROM GER_REVENDA GR\n" +
                                    "  INNER JOIN VWB_PARAMETRO VWP ON (GR.EMPRESA = VWP.EMPRESA\n" +
                                    "                                    AND GR.REVENDA = VWP.REVENDA)\n" +
                                    "  INNER JOIN CAC_CONTATO CCC ON (CCC.EMPRESA = GR.EMPRESA\n" +
                                    "                               AND CCC.REVENDA = GR.REVENDA)\n" +
                                    "  INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CCC.CLIENTE)\n" +
                                    "  LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)\n" +
                                    "  LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE)\n" +
                                    "  LEFT JOIN OFI_ATENDIMENTO OA ON (CCC.EMPRESA = OA.EMPRESA \n" +
                                    "                                       AND CCC.REVENDA = OA.REVENDA\n" +
                                    "                                       AND CCC.CONTATO = OA.CONTATO)\n" +
                                    "  LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = OA.CHASSI)\n" +
                                    "  LEFT JOIN VEI_COR VC ON (CCC.EMPRESA = VC.EMPRESA\n" +
                                    "                               AND OFS.COR = VC.COR)\n" +
                                    $"       WHERE CCC.EMPRESA = '{EscapaSql(Dados.empresa)}'\n" +
                                    $"         AND CCC.REVENDA = '{EscapaSql(Dados.revenda)}'\n" +
                                    $"         AND CCC.CONTATO = '{EscapaSql(Dados.contato)}'";
            // The query is sent as plain text with its values already embedded, so quotes in the
            // request values must have been doubled by EscapaSql first.
            dataSet = MelveLin.Utils.Conexao.GetInstance().GetData(query);
            return dataSet;
        }

        /// <summary>
        /// Returns only the PPS user and password stored in VWB_PARAMETRO for the request's empresa
        /// and revenda. An empty table means that pair has no PPS configuration.
        /// </summary>
        public System.Data.DataSet LoginVW(MelveLin.DTO.Models.Oficina.PpsVwModel.Chassi Dados)
        {
            string query = $"select VWP.USUARIO_PPS AS VW_USER,\n" +
                                    "       VWP.SENHA_PPS AS VW_PASSWORD\n" +
                                    $"  FROM VWB_PARAMETRO VWP \n" +
                                    $"       WHERE VWP.EMPRESA = '{EscapaSql(Dados.empresa)}'\n" +
                                    $"         AND VWP.REVENDA = '{EscapaSql(Dados.revenda)}'";
            dataSet = MelveLin.Utils.Conexao.GetInstance().GetData(query);
            return dataSet;
        }

        /// <summary>
        /// Returns true when the text after the first hyphen in a stored service name, trimmed,
        /// equals the trimmed DescricaoServico.
        /// </summary>
        public bool VerificaServicoSolicitacao(string DescricaoServico)
        {
            var query = @"select ID_SERVICO IdServico,
                               SERVICO Servico
			              from ILS_PPSVW_SERVICOS";

            var servicos = base.DbContext.ObterLista<VerificaServicoSolicitacaoModel>(query, null);

            // The start index passed to CNPUtils.Copy is one past the first '-', or 0 when there
            // is no hyphen. For example, "12 - TROCA" compared with "TROCA" gives true. A null or
            // empty DescricaoServico never matches, so the method returns false.
            foreach (var item in servicos)
                if (!string.IsNullOrEmpty(DescricaoServico) && CNPUtils.Copy(item.Servico, item.Servico.IndexOf("-") + 1, item.Servico.Length).Trim() == DescricaoServico.Trim())
                    return true;

            return false;

        }

        /// <summary>
        /// Returns either the awaited response of the PPS validation POST or, when the
        /// empresa/revenda has no PPS credentials, a fixed message string instead of calling the
        /// service.
        /// </summary>
        public object ValidaChassiPps(MelveLin.DTO.Models.Oficina.PpsVwModel.Chassi dados)
        {
            // The homologation base URL comes from the connection configuration tag, with a
            // built-in fallback when the tag yields null.
            var url = MelveLin.Infra.ConexaoDatModelFactory.TagConexaoDatParam("URL_PPS_HOMOLOGACAO") ?? "http://203.0.113.10/pps/api/pps/";
            var action = "/pps/api/pps/validachassi";

            var dataSet = LoginVW(dados);

            // Checking the row count first keeps the Rows[0] accesses below from failing on an
            // unknown empresa/revenda.
            if (dataSet.Tables[0].Rows.Count == 0)
            {
                return  "{'resposta': { 'Message': 'Empresa / Revenda não encontrado'}}";
            }

            var corpoRequisicao = new Dictionary<string, object>();

            // The lowercase names still find the VW_USER and VW_PASSWORD columns because
            // DataColumnCollection falls back to a case-insensitive name lookup.
            corpoRequisicao.Add("vw_user", dataSet.Tables[0].Rows[0]["vw_user"].ToString());
            corpoRequisicao.Add("vw_password", dataSet.Tables[0].Rows[0]["vw_password"].ToString());
            corpoRequisicao.Add("chassi", dados.chassi.ToString()); 

            // Outside homologation the base URL is swapped for the production gateway; the action
            // path stays the same.
            if (dados.homolog == false)
            {
                url = "http://pps-gateway.example";
                action = "/pps/api/pps/validachassi";
            }

            var request = new IntegracaoRestApisExternas(new Uri(url), "application/json") ;

            // Blocks on the asynchronous Post through .Result, so this method waits for the HTTP
            // call to finish.
            return request.Post(action, corpoRequisicao).Result;
        }

        /// <summary>
        /// Turns any value into text through string interpolation, so null becomes an empty string,
        /// then doubles each single quote. For example, O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapaSql(object valor)
        {
            return $"{valor}".Replace("'", "''");
        }
        #endregion
    }
}
