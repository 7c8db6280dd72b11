namespace Assets.Scripts.UIScripte.ServerMessages
{
    //режим полосы времени сообщения: в Warning полоса желтеет и краснеет по мере хода времени
    public enum ProgressBarMode
    {
        Common,
        Warning
    }
}
