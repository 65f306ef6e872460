/*
 * Builds the Cores URGNOT file for the Empresa and Revenda in the request and writes it into the
 * SFTP output folder configured for that pair. It sends the file to the Cores SFTP only when the
 * request's Ftp flag is set. ScaArquivoUrgnotModulo supplies one RK entry per invoice, each with
 * optional RKA and RKB segments and lists of RKC, RKD and RKE segments. This method counts all of
 * them for the UNT trailer. It then looks up the folder, writes the file and, if requested, sends
 * it.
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
    /// Gera o arquivo URGNOT do Cores a partir dos dados do módulo ScaArquivoUrgnotModulo e, quando
    /// pedido, envia-o por SFTP.
    /// </summary>
    public class ScaArquivoUrgnotService
    {
        readonly string tipoDocumento = "URGNOT";
        public string GeraArquivo(ScaArquivoUrgnotRequest filtro)
        {
            ScaParametroModel modelo = new ScaParametroModel();
            ScaArquivoService servico = new ScaArquivoService();
            ScaArquivoUrgnotModulo modulo = new ScaArquivoUrgnotModulo();
            ScaArquivoUrgnotRequest request = new ScaArquivoUrgnotRequest();
            ScaGeralService geralService = new ScaGeralService();
            try
            {
                ScaArquivoUrgnotModel beltaroModelo = new ScaArquivoUrgnotModel();
                request = filtro;
                beltaroModelo.SegmentoUnh.TipoDocumento = this.tipoDocumento;
                beltaroModelo.ListaSegmentoRk = modulo.MontaNota(request);
                // Line count for the UNT trailer: the RKA to RKE segments of each invoice, plus
                // three fixed lines (UNH, BGM and UNT).
                int totalSegmentos = 0;
                // Example: one invoice with RKA, RKB, two RKC, one RKD and three RKE entries gives
                // 1 + 1 + 2 + 1 + 3 = 8 segments and a UNT count of "11". Null lists count as
                // zero.
                beltaroModelo.ListaSegmentoRk.ForEach(x => totalSegmentos += (x.SegmentoRka != null ? 1 : 0) + (x.SegmentoRkb != null ? 1 : 0)
                    + (x.SegmentoRkc?.Count ?? 0) + (x.SegmentoRkd?.Count ?? 0) + (x.SegmentoRke?.Count ?? 0));
                beltaroModelo.SegmentoUnt.TotalLinhas = (totalSegmentos + 3).ToString();

                #region Consulta configuração disponivel para envio
                ScaParametroService parametroService = new ScaParametroService();
                // From the parameter record looked up by Empresa and Revenda, only
                // DiretorioSaidaSftp is used.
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
                // The send receives only the bare file name. When Ftp is false, the file stays in
                // the output folder.
                if (request.Ftp)
                    servico.EnvioSFTPCores(filtro.Empresa, filtro.Revenda, Path.GetFileName(nomeArquivo), "URGNOT");
                #endregion

                return "Arquivo gerado com sucesso: " + nomeArquivo;
            }
            catch (Exception)
            {
                // Rethrowing keeps the original stack trace, so any failure in the earlier steps
                // reaches the caller and nothing is sent.
                throw;
            }
        }
    }
}
