/*
 * Keeps a record of pending PDF consultations per vehicle in OFI_INFOCAR_PDF. GravaProtocoloPDF
 * builds a row with a number from FuncoesGerais.BuscaProximoNumero, the current time and status
 * 'P', and stores it through CriaRegistroOfiInfocarPdf. ObterPdfPendente later reads a 'P' row
 * matched by chassis and/or plate, newest first. AlteraStatusPdf rewrites every column of the row
 * found by its original ID, so once Status is set to anything but 'P' the row no longer reaches
 * ObterPdfPendente.
 */
using System;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models;
using System.Data.Common;
using MelveLin.Geral;

namespace MelveLin.Oficina.Modulo
{
    public class OfiInfocarPdfModulo : BaseModulo
    {
        public OfiInfocarPdfModel ObterPdfPendente(string placa, string chassi)
        {
            var models = new OfiInfocarPdfModel();

			string query = @"SELECT 
						ID_SOLICITACAO IdSolicitacao,
						CHASSI Chassi,
						PLACA Placa,
						DTA_CONSULTA DtaConsulta,
						PROTOCOLO Protocolo,
						STATUS Status
					FROM OFI_INFOCAR_PDF
						WHERE STATUS = 'P' ";

            // A null or empty chassis or plate adds no filter; with both empty, any pending row
            // can match.
            if (!string.IsNullOrEmpty(chassi))
            {
                query += " AND CHASSI = :chassi ";
            }

            if (!string.IsNullOrEmpty(placa))
            {
                query += " AND PLACA = :placa ";
            }   

            // The most recent DTA_CONSULTA comes first among the matching pending rows.
            query += " ORDER BY DTA_CONSULTA DESC ";

			models = DbContext.Obter<OfiInfocarPdfModel>(query, new
			{
                chassi = chassi,
                placa = placa
			});

			return models;
		}

        /// <summary>
        /// originalIdSolicitacao locates the row and registro.IdSolicitacao is written over it, so
        /// the ID itself can change in the same update.
        /// </summary>
        public void AlteraStatusPdf(OfiInfocarPdfModel registro, int originalIdSolicitacao)
        {
			string query = @"UPDATE OFI_INFOCAR_PDF SET 
						ID_SOLICITACAO = :IdSolicitacao,
						CHASSI = :Chassi,
						PLACA = :Placa,
						DTA_CONSULTA = :DtaConsulta,
						PROTOCOLO = :Protocolo,
						STATUS = :Status
					WHERE
						ID_SOLICITACAO = :originalIdSolicitacao";

			DbContext.Execute(query, new
			{
				IdSolicitacao = registro.IdSolicitacao,
				Chassi = registro.Chassi,
				Placa = registro.Placa,
				DtaConsulta = registro.DtaConsulta,
				Protocolo = registro.Protocolo,
				Status = registro.Status,
                originalIdSolicitacao = originalIdSolicitacao
			});
		}

		public void CriaRegistroOfiInfocarPdf(OfiInfocarPdfModel registro)
        {
			string query = @"INSERT INTO OFI_INFOCAR_PDF (
					ID_SOLICITACAO,
					CHASSI,
					PLACA,
					DTA_CONSULTA,
					PROTOCOLO,
					STATUS)
					VALUES (
					:IdSolicitacao,
					:Chassi,
					:Placa,
					:DtaConsulta,
					:Protocolo,
					:Status)";

            DbContext.Execute(query, registro);
        }

		public void GravaProtocoloPDF(int empresa, int revenda, string chassi, string placa, string protocolo)
        {
            OfiInfocarPdfModel infocarPdf = new OfiInfocarPdfModel();

            infocarPdf.IdSolicitacao = new FuncoesGerais().BuscaProximoNumero(empresa, revenda, "OFI_INFOCAR_PDF", "ID_SOLICITACAO", 1, "", 0);
            infocarPdf.Chassi = chassi;
            infocarPdf.Placa = placa;
            infocarPdf.DtaConsulta = DateTime.Now;
            infocarPdf.Protocolo = protocolo;
            // 'P' is the value ObterPdfPendente filters on, so the new row is found by it.
            infocarPdf.Status = 'P';

            CriaRegistroOfiInfocarPdf(infocarPdf);
        }
    }
}
