/*
 * Declares one boolean storage check for a return. It is keyed by the referenced document's
 * number, series and transaction, plus the user and contact.
 */
namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IPecArmazenagemDevolucaoModulo
    {
        bool VerificaArmazenagem(
            int empresa,
            int revenda,
            int numeroReferenciada,
            string serieReferenciada,
            string transReferenciada,
            int usuario,
            long contato);
    }
}
