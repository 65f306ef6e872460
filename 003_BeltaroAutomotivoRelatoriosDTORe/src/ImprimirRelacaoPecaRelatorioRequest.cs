using System.Collections.Generic;
using Beltaro.Automotivo.Relatorios.DTO.Model;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    /// <summary>
    /// Classe de request para impressão da Relação de Peças do Item 454 (Serviço Oficina)
    /// </summary>
    public class ImprimirRelacaoPecaRelatorioRequest : InfoRevendaModel
    {
        /// <summary>
        /// Parameterless constructor kept so serializers can build the request before setting
        /// properties.
        /// </summary>
        public ImprimirRelacaoPecaRelatorioRequest() { }

        /// <summary>
        /// Número da OS 
        /// </summary>
        public int? NroOs { get; set; }

        /// <summary>
        /// Lista de informações de peças da OS 
        /// </summary>
        public IList<OfiPecaOS> InfoPecas { get; set; }
    }
}
