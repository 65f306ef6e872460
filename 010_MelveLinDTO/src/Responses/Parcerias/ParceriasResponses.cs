/*
 * Two plain DTOs without JsonProperty attributes, so a serializer binds them by property name;
 * VinculosParceiros stays null until assigned.
 */
using MelveLin.DTO.Models.Parcerias;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Parcerias
{
    public class CadastroParceirosResponse
    {
        public string UrlPublica { get; set; }
        public List<VinculoParceiroModel> VinculosParceiros { get; set; }
    }
    public class ParceiroResponse
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public bool PermiteInformarUrl { get; set; }

    }
}
