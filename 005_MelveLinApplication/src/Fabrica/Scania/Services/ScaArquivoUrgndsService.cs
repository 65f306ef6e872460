/*
 * Builds the Cores URGNDS file for the Empresa and Revenda in the request and writes it into the
 * SFTP output folder configured for that pair. It sends the file to the Cores SFTP only when the
 * request's Ftp flag is set. ScaArquivoUrgndsModulo supplies the RL groups, each with an optional
 * RLA, an optional RLB and a list of RLC segments. This method totals those segments for the UNT
 * trailer. It then looks up the folder, writes the file and, if requested, sends it, in that
 * order.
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
    /// Gera o arquivo URGNDS do Cores a partir dos dados do módulo ScaArquivoUrgndsModulo e, quando
    /// pedido, envia-o por SFTP.
    /// </summary>
    public class ScaArquivoUrgndsService
    {
        readonly string tipoDocumento = "URGNDS";
        public string GeraArquivo(ScaArquivoUrgndsRequest filtro)
        {
            ScaParametroModel modelo = new ScaParametroModel();
            ScaArquivoService servico = new ScaArquivoService();
            ScaArquivoUrgndsModulo modulo = new ScaArquivoUrgndsModulo();
            ScaArquivoUrgndsRequest request = new ScaArquivoUrgndsRequest();
            ScaGeralService geralService = new ScaGeralService();
            try
            {
                ScaArquivoUrgndsModel beltaroModelo = new ScaArquivoUrgndsModel();
                request = filtro;
                beltaroModelo.SegmentoUnh.TipoDocumento = this.tipoDocumento;
                beltaroModelo.ListaSegmentoRl = modulo.MontaNota(request);
                // Line count for the UNT trailer: the RLA, RLB and RLC segments of each group, plus
                // three fixed lines (UNH, BGM and UNT).
                int totalSegmentos = 0;
                // Example: two groups, each with an RLA, an RLB and two RLC entries, give 2 × (1 +
                // 1 + 2) = 8 segments and a UNT count of "11". A null RLA, RLB or RLC list counts
                // as zero.
                beltaroModelo.ListaSegmentoRl.ForEach(x => totalSegmentos += (x.SegmentoRla != null ? 1 : 0) + (x.SegmentoRlb != null ? 1 : 0) + (x.SegmentoRlc?.Count ?? 0));
                beltaroModelo.SegmentoUnt.TotalLinhas = (totalSegmentos + 3).ToString();

                #region Consulta configuração disponivel para envio
                ScaParametroService parametroService = new ScaParametroService();
                // From the parameter record found for Empresa and Revenda, only DiretorioSaidaSftp
                // is used.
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
                // The send receives only the bare file name. When Ftp is false, the written file
                // stays in the output folder.
                if (request.Ftp)
                    servico.EnvioSFTPCores(filtro.Empresa, filtro.Revenda, Path.GetFileName(nomeArquivo), "URGNDS");
                #endregion

                return "Arquivo gerado com sucesso: " + nomeArquivo;
            }
            catch (Exception)
            {
                // A failure in the lookup or the write propagates with its original stack trace,
                // and nothing is sent.
                throw;
            }
        }
    }
}
