/*
 * An integer type code and a description, with a list of views that stays null until set.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class TiposVeiculoResponse
    {
        public int CodigoTipoVeiculo { get; set; }
        public string DescricaoTipoVeiculo { get; set; }
        public List<VisoesVeiculoResponse> VisoesVeiculo { get; set; }
    }
}
