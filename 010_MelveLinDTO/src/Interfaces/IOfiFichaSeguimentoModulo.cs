/*
 * Reads and updates vehicle follow-up records keyed by chassi or plate, with most members
 * optionally joining a caller's transaction.
 */
using System;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.Infra.Interfaces;

namespace MelveLin.DTO.Interfaces
{
    public interface IOfiFichaSeguimentoModulo
    {
        /// <summary>
        /// Needs an IMelveLinDbContext and takes a DbTransaction, while AtualizarKmMedia and
        /// AtualizarDataEntrega take an IDbTransaction.
        /// </summary>
        void AlterarRevendaFichaSeguimento(int novaRevenda, int empresa, int revenda, string chassi, IMelveLinDbContext context, DbTransaction transaction = null);
        OfiFichaSeguimento ObterFichaSeguimento(ObterFichaSeguimentoRequest request, DbTransaction transaction = null, bool usaVeiCor = false);
        void AtualizarKmMedia(string chassi, long kmMedia, IDbTransaction transaction = null);
        void AtualizarDataEntrega(string chassi, DateTime dataEntrega, IDbTransaction transaction = null);
        /// <summary>
        /// Has no transaction parameter; it finds the test-drive chassi by empresa, revenda and
        /// modelo.
        /// </summary>
        string ObterChassiVeiculoTestDrive(int empresa, int revenda, string modelo);
        DadosFichaSeguimentoAvaliacao RetornaDadosFichaSeguimentoAvaliacao(string placa, IDbTransaction transaction = null);
    }
}
