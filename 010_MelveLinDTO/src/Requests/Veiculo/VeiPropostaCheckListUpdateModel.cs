/*
 * Builds a checklist update from a new-data model and an identifying key. Each of the five key
 * fields is kept twice: once as Original from the key and once from the new data.
 */
namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiPropostaCheckListUpdateModel : VeiPropostaCheckListModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalProposta { get; set; }
        public int OriginalSequencia { get; set; }
        public char OriginalTipo { get; set; }

        /// <summary>
        /// Both arguments must be non-null. The key fields are copied in pairs, with Tipo last, and
        /// the other assignments read only registroBase. For example, registroOriginal.Sequencia 2
        /// and registroBase.Sequencia 5 give OriginalSequencia 2 and Sequencia 5.
        /// </summary>
        public VeiPropostaCheckListUpdateModel(VeiPropostaCheckListModel registroBase, VeiPropostaCheckListBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalProposta = registroOriginal.Proposta;
            Proposta = registroBase.Proposta;

            OriginalSequencia = registroOriginal.Sequencia;
            Sequencia = registroBase.Sequencia;

            Checklist = registroBase.Checklist;
            Status = registroBase.Status;
            DesCheckList = registroBase.DesCheckList;
            Observacao = registroBase.Observacao;
            Usuario = registroBase.Usuario;
            DtaResposta = registroBase.DtaResposta;
            Mecanico = registroBase.Mecanico;
            DtaInicioServ = registroBase.DtaInicioServ;
            DtaConclusaoServ = registroBase.DtaConclusaoServ;

            OriginalTipo = registroOriginal.Tipo;
            Tipo = registroBase.Tipo;
        }
    }
}
