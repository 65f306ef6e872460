/*
 * Models a log row whose properties map to table columns by name. ScaSislogEstruturaUpdateModel
 * pairs the new row data with the identifying key. ScaSislogUpdateModel merges those two into one
 * object that holds the new values and the original SeqSislog, so even the key itself can be
 * changed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.Fabrica.Scania.Model
{
    public class ScaSislogBaseModel
    {
        
        [Required]
        [Column("SEQ_SISLOG")]
        public Int64 SeqSislog { get; set; }        
    }

    public class ScaSislogModel : ScaSislogBaseModel
    {
        [Required]
        [Column("DTA_LOG")]
        public DateTime? DtaLog { get; set; }
        
        [Column("MENU")]
        public int? Menu { get; set; }
        
        [Column("CONTADOR")]
        public int? Contador { get; set; }
        
        [Column("ARQUIVO_CORES")]
        public int? ArquivoCores { get; set; }
    }

    public class ScaSislogUpdateModel : ScaSislogModel
    {
        /// <summary>
        /// Key of the row before the update; SeqSislog may hold a different, new value.
        /// </summary>
        public Int64 OriginalSeqSislog { get; set; }

        /// <summary>
        /// Both arguments must be non-null, since their members are read straight away.
        /// </summary>
        public ScaSislogUpdateModel(ScaSislogModel registroBase, ScaSislogBaseModel registroOriginal)
        {
            OriginalSeqSislog = registroOriginal.SeqSislog;
            SeqSislog = registroBase.SeqSislog;
            DtaLog = registroBase.DtaLog;
            Menu = registroBase.Menu;
            Contador = registroBase.Contador;
            ArquivoCores = registroBase.ArquivoCores;
        }
    }

    public class ScaSislogEstruturaUpdateModel
    {
        public ScaSislogModel NovosDadosRegistro { get; set; }
        public ScaSislogBaseModel IdentificadorRegistro { get; set; }
    }
}
