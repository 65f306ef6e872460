/*
 * Builds an update record from a new feedback row and the identifier of the existing one. It keeps
 * the existing Id as OriginalId, so the key itself can change in the update.
 */
using System;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.PecBeltaroIOFeedback
{
    public class PecLinxioFeedbackUpdateModel : PecLinxioFeedbackModel
    {
        public int OriginalId { get; set; }        

        /// <summary>
        /// Reads members of both arguments directly, so a null argument throws
        /// NullReferenceException. A property added to PecLinxioFeedbackModel needs its own copy
        /// line here, or it stays at its default value.
        /// </summary>
        public PecLinxioFeedbackUpdateModel(PecLinxioFeedbackModel registroBase, PecLinxioFeedbackBaseModel registroOriginal)
        {
            // With an original Id of 10 and new data Id 25, OriginalId becomes 10 and Id becomes
            // 25.
            OriginalId = registroOriginal.Id;

            // Nova chave primária
            Id = registroBase.Id;

            // Dados novo registro
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Tipo = registroBase.Tipo;
            Origem = registroBase.Origem;
            AdicInfoStack = registroBase.AdicInfoStack;
            Code = registroBase.Code;
            DesCode = registroBase.DesCode;
            MsgReferencia = registroBase.MsgReferencia;
            EntityId = registroBase.EntityId;
            TopicId = registroBase.TopicId;
            Message = registroBase.Message;
            CreatedAt = registroBase.CreatedAt;
            ApplicationId = registroBase.ApplicationId;
            ProcessedDate = registroBase.ProcessedDate;
            TecnicalMessage = registroBase.TecnicalMessage;
            FeedbackCode = registroBase.FeedbackCode;

        }
    }

}
