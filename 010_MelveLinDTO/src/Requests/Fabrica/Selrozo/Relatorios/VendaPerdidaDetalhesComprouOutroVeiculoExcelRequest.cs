/*
 * Inherits the ComprouOutroVeiculo details filter and adds CorpoRelatorio, a list of
 * VendaPerdidaDetalhesComprouOutroVeiculoResult rows.
 */
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class VendaPerdidaDetalhesComprouOutroVeiculoExcelRequest : VendaPerdidaDetalhesComprouOutroVeiculoRequest
    {
        public List<VendaPerdidaDetalhesComprouOutroVeiculoResult> CorpoRelatorio { get; set; }
    }
}
