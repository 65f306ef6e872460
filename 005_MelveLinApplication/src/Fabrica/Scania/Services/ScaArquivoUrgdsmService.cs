/*
 * Builds the Cores URGDSM file for the Empresa and Revenda in the request and writes it into the
 * SFTP output folder configured for that pair. It sends the file to the Cores SFTP only when the
 * request's Ftp flag is set. ScaArquivoUrgdsmModulo supplies the RJA segment and the RJ groups,
 * and this method fills in the UNH document type and the UNT line count. ScaParametroService
 * supplies the folder, ScaGeralService composes the path, and ScaArquivoService writes and sends
 * the file. The count has to come after the segments are filled, and the send has to come after
 * the write.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using System.IO;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Gera o arquivo URGDSM do Cores a partir dos dados do módulo ScaArquivoUrgdsmModulo e, quando
    /// pedido, envia-o por SFTP.
    /// </summary>
    public class ScaArquivoUrgdsmService
    {
        readonly string tipoDocumento = "URGDSM";
        public string GeraArquivo(ScaArquivoUrgdsmRequest filtro)
        {
            ScaParametroModel modelo = new ScaParametroModel();
            ScaArquivoService servico = new ScaArquivoService();
            ScaArquivoUrgdsmModulo modulo = new ScaArquivoUrgdsmModulo();
            ScaArquivoUrgdsmRequest request = new ScaArquivoUrgdsmRequest();
            ScaGeralService geralService = new ScaGeralService();
            try
            {
                ScaArquivoUrgdsmModel beltaroModelo = new ScaArquivoUrgdsmModel();
                request = filtro;
                beltaroModelo.SegmentoUnh.TipoDocumento = this.tipoDocumento;
                beltaroModelo.SegmentoRja = modulo.ObterSegmentoRja(request);
                beltaroModelo.ListaSegmentoRj = modulo.MontaNota(request);
                // Line count for the UNT trailer: the RJA segment, the RJB and RJC segments of each
                // group, plus three fixed lines (UNH, BGM and UNT).
                int totalSegmentos = (beltaroModelo.SegmentoRja != null ? 1 : 0);
                // Example: an RJA segment plus two groups, each with one RJB and three RJC
                // entries, gives 1 + 2 × (1 + 3) = 9 segments and a UNT count of "12". A group
                // whose RJC list is null adds only its RJB.
                beltaroModelo.ListaSegmentoRj.ForEach(x => totalSegmentos += (x.SegmentoRjb != null ? 1 : 0) + (x.SegmentoRjc?.Count ?? 0));
                beltaroModelo.SegmentoUnt.TotalLinhas = (totalSegmentos + 3).ToString();

                #region Consulta configuração disponivel para envio
                ScaParametroService parametroService = new ScaParametroService();
                // From the parameter record looked up by Empresa and Revenda, only
                // DiretorioSaidaSftp is used here.
                modelo = parametroService.ObterRegistroScaParametro(new DTO.Models.Fabrica.Scania.ScaParametroBaseModel()
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda
                });
                #endregion

                #region Geração do arquivo

                string nomeArquivo = geralService.MontaNomeArquivoCoresSaida(modelo.DiretorioSaidaSftp, tipoDocumento);
                servico.GravaArquivo(beltaroModelo, nomeArquivo);

                #endregion

                #region FTP Server
                // The send receives only the bare file name, without the folder. When Ftp is
                // false, the file just stays in the output folder.
                if (request.Ftp)
                    servico.EnvioSFTPCores(filtro.Empresa, filtro.Revenda, Path.GetFileName(nomeArquivo), "URGDSM");
                #endregion

                return "Arquivo gerado com sucesso: " + nomeArquivo;
            }
            catch (Exception)
            {
                // The bare throw keeps the original stack trace, so a failing write or lookup
                // reaches the caller as it was and nothing is sent.
                throw;
            }
        }
    }
}
