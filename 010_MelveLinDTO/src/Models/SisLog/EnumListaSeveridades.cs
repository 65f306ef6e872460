namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    /// <summary>
    ///  
    //Emergência - Situação que faz o sistema parar
    //Alerta - Situação que precisa ser analisada com urgência pois pode vir a fazer o sistema parar
    //Crítico - Situação que impede o funcionamento de parte significativa do sistema
    //Erro - Situação de erro que impede a operação normal, mas de forma não muito significativa
    //Aviso - Registro de uma operação que não funcionou, normalmente por algum problema de configuração
    //Notificação - Situações normais que devem ficar registradas para consulta (por exemplo, operações de update, delete ou insert no banco de dados)
    //Informação - Situação normais que são informadas para acompanhamento (login de usuário, inicialização do servidor, etc.)
    //Depuração - Situações de registro especial para investigação de problemas
    /// </summary>
    public enum EnumListaSeveridades
    {
        /// <summary>
        /// Severity grows as the number falls: Emergencia is 0 and Debug is 7. Each value is
        /// implicit after this one, so comparisons such as "at most Erro" depend on this order.
        /// </summary>
        [Description("Emergência = Situação que faz o sistema parar")]
        Emergencia = 0,

        [Description("Alerta = Situação que precisa ser analisada com urgência pois pode vir a fazer o sistema parar")]
        Alerta,

        [Description("Crítico = Situação que impede o funcionamento de parte significativa do sistema")]
        Critico,

        [Description("Erro = Situação de erro que impede a operação normal, mas de forma não muito significativa")]
        Erro,

        [Description("Aviso = Registro de uma operação que não funcionou, normalmente por algum problema de configuração")]
        Aviso,

        [Description("Notificação = Situações normais que devem ficar registradas para consulta (por exemplo, operações de update, delete ou insert no banco de dados)")]
        Notificacao,

        [Description("Informação = Situação normais que são informadas para acompanhamento (login de usuário, inicialização do servidor, etc.)")]
        Informacao,

        /// <summary>
        /// Debug is 7, the highest value and the least severe level; adding a level in between
        /// shifts it.
        /// </summary>
        [Description("Depuração = Situações de registro especial para investigação de problemas")]
        Debug,

        [Description("Sucesso = Registro de uma operação concluída com êxito (mensagens recebidas e processadas)")]
        Sucesso,

        /// <summary>
        /// Alias of Erro, for logs of a caught exception.
        /// </summary>
        EXCEPTION = Erro,

        /// <summary>
        /// Names the callers use for the levels above.
        /// </summary>
        [Description("Emergência = Situação que faz o sistema parar")]
        EMERGENCIA = Emergencia,
        [Description("Alerta = Situação que precisa ser analisada com urgência pois pode vir a fazer o sistema parar")]
        Alta = Alerta,
        [Description("Crítico = Situação que impede o funcionamento de parte significativa do sistema")]
        ErroCritico = Critico,
        [Description("Erro = Situação de erro que impede a operação normal, mas de forma não muito significativa")]
        ERRO = Erro,
        [Description("Erro = Situação de erro que impede a operação normal, mas de forma não muito significativa")]
        Error = Erro,
        [Description("Erro = Situação de erro que impede a operação normal, mas de forma não muito significativa")]
        ERROR = Erro,
        [Description("Aviso = Registro de uma operação que não funcionou, normalmente por algum problema de configuração")]
        AVISO = Aviso,
        [Description("Informação = Situação normais que são informadas para acompanhamento (login de usuário, inicialização do servidor, etc.)")]
        INFORMACAO = Informacao,
        [Description("Informação = Situação normais que são informadas para acompanhamento (login de usuário, inicialização do servidor, etc.)")]
        INFORMATIVO = Informacao,
        [Description("Informação = Situação normais que são informadas para acompanhamento (login de usuário, inicialização do servidor, etc.)")]
        Informativo = Informacao,
        [Description("Informação = Situação normais que são informadas para acompanhamento (login de usuário, inicialização do servidor, etc.)")]
        INFO = Informacao,
        [Description("Informação = Situação normais que são informadas para acompanhamento (login de usuário, inicialização do servidor, etc.)")]
        Information = Informacao,
        [Description("Informação = Situação normais que são informadas para acompanhamento (login de usuário, inicialização do servidor, etc.)")]
        i_Information = Informacao,
        [Description("Informação = Situação normais que são informadas para acompanhamento (login de usuário, inicialização do servidor, etc.)")]
        Monitoramento = Informacao,
        [Description("Informação = Situação normais que são informadas para acompanhamento (login de usuário, inicialização do servidor, etc.)")]
        Communication = Informacao,
        [Description("Depuração = Situações de registro especial para investigação de problemas")]
        DEBUG = Debug,
        [Description("Depuração = Situações de registro especial para investigação de problemas")]
        Verbose = Debug,
        [Description("Depuração = Situações de registro especial para investigação de problemas")]
        TRACE = Debug,
        [Description("Depuração = Situações de registro especial para investigação de problemas")]
        Detalhado = Debug,
        [Description("Depuração = Situações de registro especial para investigação de problemas")]
        LOGICA = Debug
    }
}
