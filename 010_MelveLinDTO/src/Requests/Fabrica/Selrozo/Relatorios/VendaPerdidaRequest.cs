/*
 * Base of VendaPerdidaDetalhesRequest, VendaPerdidaDetalhesComprouOutroVeiculoRequest and
 * VendaPerdidaExcelRequest; its fields match BuscaResgateRequest except that Ocorrencia is absent.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class VendaPerdidaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public string EmpresaRevenda { get; set; }

        public int Familia { get; set; }

        public int TipoDetalhamento { get; set; }

        public DateTime? DataIni { get; set; }

        public DateTime? DataFim { get; set; }

        public int Interesse { get; set; }
    }
}
