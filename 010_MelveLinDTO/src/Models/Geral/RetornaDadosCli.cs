/*
 * Client tax-context data: UF strings, an Inscricao string, a double percentage, nullable consumer
 * flags and delivery-side strings.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class RetornaDadosCli
    {
        public string UfEntrega { get; set; }

        public string UfCobranca { get; set; }

        public int EnderecoMala { get; set; }

        public string Uf { get; set; }

        public string Inscricao { get; set; }

        /// <summary>
        /// Declared as System.Double, which is the same type as double. The using directive above
        /// allows the short name.
        /// </summary>
        public Double PctPartilhaICMSInter { get; set; }

        /// <summary>
        /// Both consumer flags are nullable chars, so null means no value, while the delivery-side
        /// consumer field is a string.
        /// </summary>
        public char? ConsumidorFinal { get; set; }

        public char? ConsumidorFinalFDA { get; set; }

        public string IndicadorPresenca { get; set; }

        public string UfEntregaContato { get; set; }

        public string UfClienteEntrega { get; set; }

        public string ConsumidorFinalEntrega { get; set; }

        public string IeClienteEntrega { get; set; }
    }
}
