using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// User functions and the brand field flags for the model screen.
    /// </summary>
    public class ObtemPermissoesModeloResponseModel
    {
        /// <summary>
        /// Funções do usuário
        /// </summary>
        public List<RespostaFuncao> FuncoesUsuario { get; set; }

        /// <summary>
        /// Campos de Marcas
        /// </summary>
        public ObtemCamposMarcasModel CamposMarcas { get; set; }
    }

    /// <summary>
    /// One flag per brand deciding whether its fields are enabled; each defaults to false.
    /// </summary>
    public class ObtemCamposMarcasModel
    {
        
        /// <summary>
        /// Habilita Selrozo
        /// </summary>
        public bool HabilitaSelrozo { get; set; }

        /// <summary>
        /// Habilita Lorneren
        /// </summary>
        public bool HabilitaLorneren { get; set; }

        /// <summary>
        /// Habilita GM
        /// </summary>
        public bool HabilitaGM { get; set; }

        /// <summary>
        /// Habilita Drabetix
        /// </summary>
        public bool HabilitaDrabetix { get; set; }
    }
}
