namespace ValroVex.Forms
{
}
