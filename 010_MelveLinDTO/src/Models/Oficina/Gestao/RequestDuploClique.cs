/*
 * Request with an int Empresa, a Revendas string and two non-nullable dates. The dates read as
 * DateTime.MinValue when the sender omits them.
 */
using MelveLin.DTO.Models.Oficina.Gestao;
using RestSharp;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class RequestDuploClique
    {
        #region * Construtores *
        public RequestDuploClique()
        {

        }
        #endregion

        #region * Propriedades *
        public int Empresa { get; set; }
        public string Revendas { get; set; }
        public DateTime DtaInicio { get; set; } 
        public DateTime DtaFim { get; set; }



        #endregion
    }
}
