/*
 * Plain record of public fields describing one delivery of a chassis for a dealership, with its
 * send status and return code and description.
 */
using System;

namespace MelveLin.Fabrica.Chrysler.Model
{
    public class EntregaModel
    {
        public string CodConcessionaria;
        public string Chassi;
        public DateTime DtaInclusao;
        public DateTime DtaEntrega;
        public string StatusEnvio;
        public string Observacoes;
        public string StatusEntrega;
        public string CodRetorno;
        public string DesRetorno;
    }
}
