using System;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Renci.SshNet;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using RestSharp;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Seguranca;
using Confluent.Kafka;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaGeralService
    {
        private ScaParametroService scaParametroModulo { get; set; }

        public ScaGeralService()
        {
            scaParametroModulo = new ScaParametroService();
        }

        /// <summary>
        /// GeraSisLogBaseModel - cria o model da governança, considerando o envio de ScaParametroModel que deve ter preenchido as propriedades Empresa e Revenda 
        /// </summary>
        /// <param name="param"></param>
        /// <param name="descricao"></param>
        /// <returns></returns>
        public SisLogBaseModel GeraSisLogBaseModel(ScaParametroModel param, string descricao)
        {
            EnumListaProcessos processo = EnumListaProcessos.FABR_SCANIA;
            int operacao = 2;
            int? empresa = null;
            int? revenda = null;
            if (param != null)
            {
                empresa = param.Empresa;
                revenda = param.Revenda;
            }
            var sislog = new SisLogBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Operacao = operacao,
                Processo = processo,
                Usuario = 0,
                Descricao = descricao
            };
            return sislog;
        }
        /// <summary>
        /// GeraSisLogBaseModel - cria o model da governança, considerando o envio de ScaOrigemRequest. Parametros (param) é opcional, caso informado deve ter preenchido as propriedades Empresa e Revenda;
        /// </summary>
        /// <param name="origem"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public SisLogBaseModel GeraSisLogBaseModel(ScaOrigemRequest origem, ScaParametroModel param = null)
        {
            EnumListaProcessos processo = EnumListaProcessos.FABR_SCANIA;
            int operacao = 1;
            string descricaoComplemento = "";
            if (origem != null)
            {
                // For example, id 7 from Kafka with sequence 3 gives "id:7 - SCA_KAFKA:3".
                if(origem.Id != null)
                {
                    descricaoComplemento += "id:" + origem.Id + " - ";
                }

                switch (origem.Origem)
                {
                    case ScaOrigem.SCA_KAFKA:
                        descricaoComplemento += "SCA_KAFKA:";
                        operacao = 1;
                        break;
                    case ScaOrigem.SCA_OS_ENVIAR:
                        descricaoComplemento += "SCA_OS_ENVIAR:";
                        operacao = 2;
                        break;
                    case ScaOrigem.SCA_WHI:
                        descricaoComplemento += "SCA_WHI:";
                        operacao = 1;
                        break;
                    default:
                        descricaoComplemento += "??";
                        operacao = 2;
                        break;
                }
                descricaoComplemento += origem.Sequencia.ToString();
            }

            int? empresa = null;
            int? revenda = null;
            if (param != null)
            {
                empresa = param.Empresa;
                revenda = param.Revenda;
            }

            var sislog = new SisLogBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Operacao = operacao,
                Processo = processo,
                Usuario = 0,
                Descricao = string.IsNullOrEmpty(origem?.Descricao) ? descricaoComplemento : descricaoComplemento + " - " + origem.Descricao
            };
            return sislog;
        }
        /// <summary>
        /// GeraErroResult - montar o resultado da interface, considerando a resposta que a mesma recebeu
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public ScaErroResult GeraErroResult(IRestResponse response)
        {
            return new ScaErroResult
            {
                StatusCode = response.StatusCode.ToString(),
                Mensagem = response.ErrorMessage ?? response.Content
            };
        }

        /// <summary>
        /// RetiraAspasBarra - substitui " e \ por '' (aspas e barra)
        /// </summary>
        /// <param name="dado"></param>
        /// <returns></returns>
        public string RetiraAspasBarra(string dado)
        {
            // Throws on null input.
            return dado.Replace("\"", "").Replace("\\", "");
        }

        /// <summary>
        /// Método responsável por montar nome de arquivo de saída do CORES 
        /// </summary>
        /// <param name="tipoDocumento"> "NF", "OS", "MOB" </param>

        public string MontaNomeArquivoCoresSaida(string diretorio, string tipoDocumento)
        {
            // nome no formato: w01_cores_rec_ss_yymmddhhmmssmmm.dat
            return diretorio + @"\w01_cores_rec_" + tipoDocumento.ToLower() + "_" + System.DateTime.Now.ToString("yyMMddHHmmssfff") + ".dat";
        }

        /// <summary>
        /// Reads the next sequence, stores it back, then builds year + "00" + 5 digits, for example
        /// "2024" + "00" + "00042" = "20240000042".
        /// </summary>
        public string GeraProximoNumeroGarantia(ScaParametroBaseModel filtro)
        {
            string formatoSequencial = "00000";

            // Obtem o próximo número seqüencial usado para gerar o RR
            string sequencial = scaParametroModulo.ObterProximoSequencialRr(filtro).ToString(formatoSequencial);

            // Incrementa o número seqüencial RR
            ScaDadosAtualizacaoSequencialRr registro = new ScaDadosAtualizacaoSequencialRr
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                SequancialRr = int.Parse(sequencial)
            };
            scaParametroModulo.AtualizaSequencialRr(registro);

            // Monta o retorno RR yyyy0000d
            string retorno = DateTime.Now.ToString("yyyy") + "00" + sequencial;
            return retorno;
        }

        /// <summary>
        /// Adds 10 to the two digits at positions 4-5, for example "20240000042" becomes
        /// "20241000042".
        /// </summary>
        public string IncrementaRrReconsideracao(string nroRr)
        {
            int incremento = 0;
            int nroRrDonacao;

            if (!string.IsNullOrEmpty(nroRr))
            {
                // When those digits are not numeric, the increment stays 0 and the result holds
                // "00".
                bool ok = int.TryParse(nroRr.AsSpan(4,2), out nroRrDonacao);
                if (ok)
                {
                    incremento = nroRrDonacao + 10;
                }
                    

                // Needs at least 11 characters, or Substring throws; a sum above 99 gives three
                // digits and lengthens the number.
                return $"{nroRr.Substring(0, 4)}{incremento:00}{nroRr.Substring(6, 5)}";
            }
            else
            {
                throw new BeltaroException("nroRr não pode ser nulo");
            }
        }
    }
}
