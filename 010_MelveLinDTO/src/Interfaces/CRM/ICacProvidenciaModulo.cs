/*
 * Contract for adding a follow-up step to an existing contact.
 */
using System;

namespace MelveLin.DTO.Interfaces.CRM
{
    public interface ICacProvidenciaModulo
    {
        /// <summary>
        /// The contact is a long; flag options are one-letter strings, defaulting to "S" for
        /// tentative, "N" for lost sale and complaint, and "M" for agenda type.
        /// </summary>
        int NovaProvidencia(int iPfEmpresa, int iPfRevenda, long iPfContato, int iPfUsuario, int iPfUsuarioEncaminhado, int iPfFormaContato, int iPfFormaNovoContato, string sPfDescricao, DateTime? tPfDataNovoContato, int Ipfmotivo, string Atividade = "", string sPfTentativaValida = "S", string sPfVendaPerdida = "N", string sPfAgendaTipoProvidencia = "M", string sPfReclamacao = "N", string sPfJustificativa = "", DateTime? tPfDataProcessamento = null);

    }
}
