/*
 * Generates an outgoing file chosen by its name. When the name is URGCDB, the work goes to
 * ScaArquivoUrgcdbService and that service's result is returned. Any other name gets back a preset
 * status 500 error.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using System;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaProcessaCoresSaidaService
    {
        public ScaErroResult ProcessaArquivos(ScaDadosArquivoCoresModel dadosArquivoCores, ScaParametroModel parametro)
        {
            // Starts as a failure result, so unknown names and thrown exceptions both report 500
            // with the file name.
            var erro = new ScaErroResult { StatusCode = "500", Mensagem = $"Erro na geração do arquivo {dadosArquivoCores.DadosArquivo.NomeArquivo}" };
            try
            {
                if (dadosArquivoCores.DadosArquivo.NomeArquivo == "URGCDB")
                {
                    var moduloUrgcdbService = new ScaArquivoUrgcdbService();
                    erro = moduloUrgcdbService.GeraArquivo(parametro);
                }
                return erro;
            }
            catch(Exception ex)
            {
                // Appends the exception text to the preset message.
                erro.Mensagem = erro.Mensagem + " -  " + ex.Message;
                return erro;
            }
        }
    }
}
