/*
 * Exposes endpoints under "Cadastro" to list, insert, change and delete departments for an
 * Empresa/Revenda pair, plus a selection lookup of transaction types. The list action maps each
 * row of the module's DataSet into ManutencaoDepartamentosModels by column name, parsing the
 * numeric keys with Int32.Parse and one-letter flags with Char.TryParse into nullable chars. Post
 * and Put flatten the model into strings through GeralUtils.NumberToString and CharToString and
 * pass them by position to the module, so the argument order has to match the module's parameters.
 * Insert, update and delete turn any exception into 400 with Conexao's user message, while the
 * list and selection actions have no try/catch.
 */
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.Modulos.Faturamento;
using MelveLin.Modulos.Geral;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Mvc;
using RestSharp.Serializers;
using System;
using System.Data;

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Cadastro")]
    [ApiController]
    public class ManutencaoDepartamentoController : ControllerBase
    {
        /// <summary>
        /// Every action reaches the department data through this one module instance.
        /// </summary>
        private ManutencaoDepartamentosModulo departamento = new ManutencaoDepartamentosModulo();

        /// <summary>
        /// Written by the list action before mapping; readable from outside, but only set in this
        /// class.
        /// </summary>
        public DataSet dataSet { get; private set; }


        /// <summary>
        /// Returns the array itself rather than an ActionResult and has no try/catch, so a parse
        /// failure on any row surfaces through the framework's exception handling instead of a 400.
        /// </summary>
        [HttpGet]
        [Route("ManutencaoDepartamento/{Empresa}/{Revenda}")]
        public ManutencaoDepartamentosModels[] GetFiltroVeiculo(int Empresa, int Revenda)
        {

            dataSet = departamento.GetDepartamentos(Empresa, Revenda);

            ManutencaoDepartamentosModels[] dados = new ManutencaoDepartamentosModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {

                dados[i] = new ManutencaoDepartamentosModels();

                // The three key columns go through Int32.Parse on their text: "3" gives 3, while a
                // NULL column gives "" and throws, failing the whole request.
                dados[i].empresa = Int32.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                dados[i].revenda = Int32.Parse(dataSet.Tables[0].Rows[i]["REVENDA"].ToString());
                dados[i].departamento = Int32.Parse(dataSet.Tables[0].Rows[i]["DEPARTAMENTO"].ToString());
                // DBNull.ToString() yields an empty string, so NULL text columns reach the client
                // as "" rather than null.
                dados[i].nome = dataSet.Tables[0].Rows[i]["NOME"].ToString();
                dados[i].identificacao = dataSet.Tables[0].Rows[i]["IDENTIFICACAO"].ToString();
                dados[i].cobraTaxa = dataSet.Tables[0].Rows[i]["COBRA_TAXA"].ToString();
                dados[i].expedicao = dataSet.Tables[0].Rows[i]["EXPEDICAO"].ToString();
                dados[i].nomeAbreviacao = dataSet.Tables[0].Rows[i]["NOME_ABREV"].ToString();
                dados[i].modalidade = dataSet.Tables[0].Rows[i]["MODALIDADE"].ToString();

                // One scratch variable serves every Char.TryParse below; each parse's result is
                // read in the same expression before the next parse overwrites it.
                Char auxiliar;

                // Char.TryParse succeeds only for a one-character string: "S" gives 'S', while ""
                // from a NULL column, or a longer value such as "AB", gives null.
                dados[i].inativoConsultas = Char.TryParse(dataSet.Tables[0].Rows[i]["INATIVO_CONSULTAS"].ToString(), out auxiliar) ? (char?)auxiliar : null;
                dados[i].setor = Char.TryParse(dataSet.Tables[0].Rows[i]["SETOR"].ToString(), out auxiliar) ? (char?)auxiliar : null;

                dados[i].codAtividadeServico = dataSet.Tables[0].Rows[i]["COD_ATIVIDADE_SERVICO"].ToString();
                dados[i].codigoCNAE = dataSet.Tables[0].Rows[i]["CODIGO_CNAE"].ToString();
                dados[i].desCodAtividade = dataSet.Tables[0].Rows[i]["DES_COD_ATIVIDADE"].ToString();
                dados[i].desCodigoCNAE = dataSet.Tables[0].Rows[i]["DES_CODIGO_CNAE"].ToString();
                dados[i].NFSCodigoTributacaoMunicipio = dataSet.Tables[0].Rows[i]["NFS_COD_TRIBUTACAO_MUNICIPIO"].ToString();

                // Same one-character rule applies to these two flags.
                dados[i].NFEEnviaPDF = Char.TryParse(dataSet.Tables[0].Rows[i]["NFE_ENVIA_PDF"].ToString(), out auxiliar) ? (char?)auxiliar : null;
                dados[i].naoReterISSQN = Char.TryParse(dataSet.Tables[0].Rows[i]["NAO_RETER_ISSQN"].ToString(), out auxiliar) ? (char?)auxiliar : null;

                dados[i].tipoTransacao = dataSet.Tables[0].Rows[i]["TIPO_TRANSACAO"].ToString();

                dados[i].codServicoSped = dataSet.Tables[0].Rows[i]["COD_SERVICO_SPED"].ToString();
                dados[i].desServicoSped = dataSet.Tables[0].Rows[i]["DES_SERVICO_SPED"].ToString();
            };

            return dados;
        }

        [HttpPost]
        [Route("ManutencaoDepartamentoSelRegistro")]

        public SelRegistro SelecionarTipoTransacao(FatTipoTransacao filtro)
        {
            // The posted filter is turned into a selection object with fixed extra arguments,
            // executed, and the same object is returned as the response; exceptions are not caught
            // here.
            SelRegistro regs = FatTipoTransacao.SelRegistroFatTipoTransacao(filtro, 6, false);
            regs.execute();

            return regs;
        }

        [HttpPost]
        [Route("ManutencaoDepartamento")]
        public ActionResult Post(ManutencaoDepartamentosModels departamentos)
        {
            try
            {
                // Twenty-one string arguments are passed in positional order: the three numeric
                // keys via NumberToString, then every text field and nullable char flag via
                // CharToString; adding or moving a field here needs the same change in the
                // module's parameter list.
                departamento.PostDepartamento(GeralUtils.NumberToString(departamentos.empresa),
                    GeralUtils.NumberToString(departamentos.revenda), GeralUtils.NumberToString(departamentos.departamento), GeralUtils.CharToString(departamentos.nome),
                    GeralUtils.CharToString(departamentos.identificacao), GeralUtils.CharToString(departamentos.cobraTaxa), GeralUtils.CharToString(departamentos.expedicao), GeralUtils.CharToString(departamentos.nomeAbreviacao),
                    GeralUtils.CharToString(departamentos.modalidade), GeralUtils.CharToString(departamentos.inativoConsultas), GeralUtils.CharToString(departamentos.setor),
                    GeralUtils.CharToString(departamentos.codAtividadeServico), GeralUtils.CharToString(departamentos.codigoCNAE), GeralUtils.CharToString(departamentos.desCodAtividade),
                    GeralUtils.CharToString(departamentos.desCodigoCNAE), GeralUtils.CharToString(departamentos.NFSCodigoTributacaoMunicipio), GeralUtils.CharToString(departamentos.NFEEnviaPDF),
                    GeralUtils.CharToString(departamentos.naoReterISSQN), GeralUtils.CharToString(departamentos.tipoTransacao), GeralUtils.CharToString(departamentos.codServicoSped), GeralUtils.CharToString(departamentos.desServicoSped));

                return Ok($"{"Departamento"} inserido(a) com sucesso!");
            }
            catch (Exception e)
            {
                // Any insert failure returns 400 with the message Conexao derives for the user,
                // not the raw exception text.
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, listaErros);
            }
        }

        [HttpPut]
        [Route("ManutencaoDepartamento")]
        public ActionResult Put(ManutencaoDepartamentosModels departamentos)
        {
            try
            {
                // Update sends the same field list in the same order as insert; the department to
                // change is identified only by the keys inside the body, since the route carries
                // none.
                departamento.PutDepartamento(GeralUtils.NumberToString(departamentos.empresa),
                    GeralUtils.NumberToString(departamentos.revenda), GeralUtils.NumberToString(departamentos.departamento), GeralUtils.CharToString(departamentos.nome),
                   GeralUtils.CharToString(departamentos.identificacao), GeralUtils.CharToString(departamentos.cobraTaxa), GeralUtils.CharToString(departamentos.expedicao), GeralUtils.CharToString(departamentos.nomeAbreviacao),
                    GeralUtils.CharToString(departamentos.modalidade), GeralUtils.CharToString(departamentos.inativoConsultas), GeralUtils.CharToString(departamentos.setor),
                    GeralUtils.CharToString(departamentos.codAtividadeServico), GeralUtils.CharToString(departamentos.codigoCNAE), GeralUtils.CharToString(departamentos.desCodAtividade),
                    GeralUtils.CharToString(departamentos.desCodigoCNAE), GeralUtils.CharToString(departamentos.NFSCodigoTributacaoMunicipio), GeralUtils.CharToString(departamentos.NFEEnviaPDF),
                    GeralUtils.CharToString(departamentos.naoReterISSQN), GeralUtils.CharToString(departamentos.tipoTransacao), GeralUtils.CharToString(departamentos.codServicoSped), GeralUtils.CharToString(departamentos.desServicoSped));

                return Ok($"{"Departamento"} alterado com sucesso!");
            }
            catch (Exception e)
            {
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, listaErros);
            }
        }

        [HttpDelete]
        [Route("ManutencaoDepartamento/{Empresa}/{Revenda}/{Departamento}")]
        public ActionResult ExcluirDepartamento(int Empresa, int Revenda, int Departamento)
        {
            try
            {
                // The department to remove is identified by the three route values alone.
                departamento.DeletaDepartamento(Empresa, Revenda, Departamento);

                return Ok($"{"Departamento"} excluído(s) com sucesso!");
            }
            catch (Exception e)
            {
                // Delete failures follow the same 400 reply with Conexao's user message as insert
                // and update.
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, listaErros);
            }
        }

    }
}
