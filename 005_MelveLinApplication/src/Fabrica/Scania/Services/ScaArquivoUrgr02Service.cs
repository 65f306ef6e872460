/*
 * Builds the URGR02 output file for one Empresa/Revenda, writes it, and can send it by SFTP.
 * GeraArquivo fills an ScaArquivoUrgr02Model with the header document type, the RGA segment list
 * from ScaArquivoUrgr02Modulo and a trailer line count. It then reads the parameter record to find
 * the output directory, writes the file through ScaArquivoService and, if requested, uploads it.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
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
    /// Classe campo ScaArquivoUrgr02Service.
    /// Data: 22/03/2017.
    /// Mapa: CANDG_1428. 
    /// Criação classe.
    /// </summary>
    public class ScaArquivoUrgr02Service
    {
        /// <summary>
        /// Set in the header and passed to the file-name builder. The SFTP call below uses its own
        /// literal, so changing this field does not change that call.
        /// </summary>
        readonly string tipoDocumento = "URGR02";
        public string GeraArquivo(ScaArquivoUrgr02Request filtro)
        {
            ScaParametroModel modelo = new ScaParametroModel();
            ScaArquivoService servico = new ScaArquivoService();
            ScaArquivoUrgr02Modulo modulo = new ScaArquivoUrgr02Modulo();
            ScaArquivoUrgr02Request request = new ScaArquivoUrgr02Request();
            ScaGeralService geralService = new ScaGeralService();
            try
            {
                ScaArquivoUrgr02Model beltaroModelo = new ScaArquivoUrgr02Model();
                request = filtro;
                beltaroModelo.SegmentoUnh.TipoDocumento = this.tipoDocumento;
                beltaroModelo.ListaSegmentoRga = modulo.ObterListaSegmentoRga(request);
                // The trailer count is the segment count plus 3, stored as text. For example, 5
                // RGA segments give "8" and an empty list gives "3".
                beltaroModelo.SegmentoUnt.TotalLinhas = (beltaroModelo.ListaSegmentoRga.Count + 3).ToString();

                #region Consulta configuração disponivel para envio
                ScaParametroService parametroService = new ScaParametroService();
                modelo = parametroService.ObterRegistroScaParametro(new DTO.Models.Fabrica.Scania.ScaParametroBaseModel()
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda
                });
                #endregion

                #region Geração do arquivo

                // The directory comes from the parameter record read just above, so this lookup
                // must run before the name is built.
                string nomeArquivo = geralService.MontaNomeArquivoCoresSaida(modelo.DiretorioSaidaSftp, tipoDocumento);
                servico.GravaArquivo(beltaroModelo, nomeArquivo);

                #endregion

                #region FTP Server
                if (request.Ftp)
                    servico.EnvioSFTPCores(filtro.Empresa, filtro.Revenda, Path.GetFileName(nomeArquivo), "URGR02");
                #endregion

                return "Arquivo gerado com sucesso: " + nomeArquivo;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
