// Stands in for NGUI's UIScrollBar: a progress bar (value, alpha, onChange).
public class UIScrollBar : UIProgressBar
{
}
