<!DOCTYPE html>
<!-- Stand-in for the site's order-taking page: m` in the title returns to the manage page. -->
<html><head><title>Order</title></head><body>Order</body></html>
