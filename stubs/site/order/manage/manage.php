<!DOCTYPE html>
<!-- Stand-in for the site's manage page: write a signal into the title, and the order for p`/r` into order_json. -->
<html><head><title>Manage</title></head><body><div id="order_json"></div></body></html>
