using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Usando para devoluçao de nota de entrada na tela da OS
    /// </summary>
    public class DevolucaoNotaPecaOSModel: PecPecaDuasTributacoesModel
    {        
        /// <summary>
        /// The MTB fields hold the service-order keys. NroOSMTB is Int64 and ContatoMTB is a
        /// string, unlike the int fields in OfiPecaOsMaisTribModel.
        /// </summary>
        public int EmpresaMTB { get; set; }
        public int RevendaMTB { get; set; }
        public Int64 NroOSMTB { get; set; }
        public string NroLancamentoMTB { get; set; }
        public string ContatoMTB { get; set; }
        public int NroSolicitacaoMTB { get; set; }        
        
    }
}
