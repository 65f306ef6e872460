/*
 * One view of a vehicle: a photo path, a description and its parts list, which stays null until
 * set.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class VisoesVeiculoResponse
    {
        public string CaminhoFoto { get; set; }

        public string DescricaoVisaoVeiculo { get; set; }

        public List<PartesVeiculoResponse> PartesVeiculo { get; set; }
    }

}
